/*
 * Displays the point total through a ShowCountCycle, reading it from PointModel at Start and again
 * on each onChangePointModel notification.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex.UIModule
{
    public class PointRenderer : MonoBehaviour {
        int disp;
        int real;
        ShowCountCycle cycle;

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "onChangePointModel");
            // cycle is fetched in Awake so it is ready before Start's first render or any later
            // notification.
            cycle = GetComponent<ShowCountCycle>();
        }

        void Start()
        {
            int point = FindObjectOfType<PointModel>().getPoint();
            disp = point;
            real = point;
            render();
        }

        void render()
        {
            cycle.GetNext(real);
        }

        void onChangePointModel()
        {
            Debug.Log("CHANGE");
            int point = FindObjectOfType<PointModel>().getPoint();
            real    = point;
            render();
        }
    }
}
