using UnityEngine;

namespace Lanlemex
{
    /// <summary>
    /// All fields are static and writable, so any code can change these values at runtime.
    /// </summary>
    public class Define
    {
        public static bool SIMPLE_MODE;
        public static int SIMPLE_MERGE_COUNT = 7;
        public static int		MAP_SIZE					= 4;	// マップサイズ
    }
}
