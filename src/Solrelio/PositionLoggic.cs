/*
 * Returns a UI position for each type: SHOW gives the origin (0, 0), and HIDE gives (0, -1500),
 * 1500 units down the y axis. Any other value also gives the origin.
 */
using UnityEngine;

namespace Solrelio
{
    public class PositionLoggic : MonoBehaviour
    {
        public enum UIPositionType
        {
            SHOW = 0,
            HIDE = 1,
        }

        public static Vector2 getUIPosition(UIPositionType type)
        {
            Vector2 result = new Vector2(0, 0);

            switch (type)
            {
                case UIPositionType.SHOW:
                    break;
                case UIPositionType.HIDE:
                    result = new Vector2(0, -1500);
                    break;
            }

            return result;
        }

    }
}
