/*
 * Reads and changes the player's point balance, which is kept in DatabaseManager's point data.
 * Every change is saved at once. Adding or removing points posts "onChangePointModel" to listeners
 * unless the add is silent. Purchases add points without that notice and log the item through
 * PurchaseLogic, and changeNotify posts the notice on demand.
 */
using UnityEngine;

namespace Lanlemex
{
    public class PointModel : MonoBehaviour
    {
        /// <summary>
        /// Never assigned, so it stays 0.
        /// </summary>
        public readonly int MIN_VAL;
        public readonly int MAX_VAL = 999999;
        public int getPoint()
        {
            return Lanlemex.DatabaseManager.i.pointData.point;
        }

        public void attachPoint(int attach)
        {
            attachPoint(attach, false);
        }
        /// <summary>
        /// With silent set to true the notice is skipped, and changeNotify can post it later.
        /// </summary>
        public void attachPoint(int attach, bool silent)
        {
            Lanlemex.DatabaseManager.i.pointData.point += attach;
            Lanlemex.DatabaseManager.i.saveForPoint();
            if (!silent)
            {
                NotificationCenter.DefaultCenter.PostNotification(this, "onChangePointModel");
            }
        }
        public void attachPurchasedPoint(int attach, string item_id)
        {
            Lanlemex.DatabaseManager.i.pointData.point += attach;
            Lanlemex.DatabaseManager.i.saveForPoint();
            PurchaseLogic.log(item_id);
        }
        public void changeNotify()
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "onChangePointModel");
        }

        public void detachPoint(int detach)
        {
            // If the cost is more than the balance, it throws before anything changes: with 5
            // points, removing 8 throws and the balance stays 5.
            if(Lanlemex.DatabaseManager.i.pointData.point < detach)
            {
                throw new UnityException("POINT ERROR");
            }
            Lanlemex.DatabaseManager.i.pointData.point -= detach;
            Lanlemex.DatabaseManager.i.saveForPoint();
            NotificationCenter.DefaultCenter.PostNotification(this, "onChangePointModel");
        }

        public bool isEnoughPoint( int price )
        {
            // A balance equal to the price is enough: 100 points can pay a price of 100.
            if ( Lanlemex.DatabaseManager.i.pointData.point >= price )
            {
                return true;
            }
            return false;
        }

        public bool canPurchase( int purchase_point )
        {
            // Reaching the limit exactly is also refused: 999000 plus 999 gives 999999, so the
            // purchase is blocked.
            if( MAX_VAL <= (Lanlemex.DatabaseManager.i.pointData.point + purchase_point) )
            {
                Debug.Log("所持可能なポイントの上限を超えるため、購入できません");
                return false;
            }
            return true;
        }
    }
}
