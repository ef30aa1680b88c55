/*
 * Holds a static test flag that makes purchases free. It is off by default.
 */
using UnityEngine;

namespace Lanlemex
{
    public class Tester : MonoBehaviour
    {
        public static bool PURCHASE_FREE = false;//テスト用課金無料フラグ
    }
}
