/*
 * Returns the fixed player id 1 for every caller.
 */
using UnityEngine;

namespace Lanlemex
{
    public class PlayerLogic : MonoBehaviour
    {
        public static int getPlayerId()
        {
            return 1;
        }
    }
}
