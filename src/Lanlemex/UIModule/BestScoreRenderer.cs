/*
 * Shows the saved best score through a ShowCountCycle, reading it at Start and again each time an
 * onChangePlayerData notification arrives.
 */
using UnityEngine;

namespace Lanlemex.UIModule
{
    public class BestScoreRenderer : MonoBehaviour
    {
        int real;
        ShowCountCycle cycle;

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "onChangePlayerData");
            // cycle is fetched in Awake, before Start calls render, so it is ready for the first
            // render.
            cycle = GetComponent<ShowCountCycle>();
        }

        void Start()
        {
            real = ManagerBase<DatabaseManager>.i.userData.best_score;
            render();
        }

        void render()
        {
            cycle.GetNext(real);
        }

        void onChangePlayerData()
        {
            real = ManagerBase<DatabaseManager>.i.userData.best_score;
            render();
        }
    }
}
