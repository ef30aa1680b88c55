/*
 * Builds starting data: a new game begins on day 1 of a 30-day limit with the turn and action
 * counters at zero, and user data starts with defaults.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;

namespace Solrelio
{
    public class GameLoggic : MonoBehaviour {
        public static GameData makeNewGameData()
        {
            GameData data = new GameData();
            data.turn_total = 0;
            data.turn_index = 0;
            data.action_index = 0;
            data.day = 1;
            data.dayMax = 30;
            return data;
        }

        public static UserData makeNewUserData()
        {
            var data = new UserData();
            return data;
        }
    }
}
