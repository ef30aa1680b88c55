/*
 * Displays the current player's score through a ShowCountCycle, refreshing it on each
 * onChangePlayerData notification.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex.UIModule
{
    public class ScoreRenderer : MonoBehaviour {
        int disp;
        int real;
        ShowCountCycle cycle;

        void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, "onChangePlayerData");
        }

        void Start()
        {
            int playerId = PlayerLogic.getPlayerId();
            // First throws if no PlayerData has the current player id.
            PlayerData pd = ManagerBase<DatabaseManager>.i.playerDataList.First( a => a.player_id == playerId);
            disp = pd.score;
            real = pd.score;
            // cycle is assigned here in Start while the observer is added in Awake, so render
            // needs Start to have run before it is called.
            cycle = GetComponent<ShowCountCycle>();
            render();
        }

        void render()
        {
            cycle.GetNext(real);
        }

        void onChangePlayerData()
        {
            int playerId = PlayerLogic.getPlayerId();
            real =  ManagerBase<DatabaseManager>.i.playerDataList.First( a => a.player_id == playerId).score;
            render();
        }
    }
}
