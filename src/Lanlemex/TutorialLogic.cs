/*
 * Reports the tutorial as active while the saved begginer flag is false, and inactive once it is
 * set.
 */
using UnityEngine;
using Tack.GoogleFirebase;

namespace Lanlemex
{    
    public class TutorialLogic : MonoBehaviour
    {
        public static bool isTutor()
        {
            if (!DatabaseManager.i.tutorialData.begginer)
            {
                return true;
            }

            return false;
        }
    }
}
