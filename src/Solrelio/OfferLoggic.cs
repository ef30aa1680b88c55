/*
 * makeAttachScore maps an offered point total to an attach score by returning the point unchanged,
 * so 5 gives 5.
 */
using UnityEngine;


namespace Solrelio
{
    public class OfferLoggic : MonoBehaviour
    {

        /// <summary>
        /// お供えした点数からアタッチの編集を行う
        /// </summary>
        /// <param name="point"></param>
        public static int makeAttachScore(int point)
        {
            int result = point;

            return result;
        }

    }
}
