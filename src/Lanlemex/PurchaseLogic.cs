/*
 * Records a purchase id with a local timestamp in the purchase history list, saves that list, and
 * then sends a PURCHASE analytics event that carries the id.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

namespace Lanlemex
{
    public class PurchaseLogic : MonoBehaviour
    {
        /// <summary>課金IAPの記録する（保存して残すとかそんな感じ
        /// ついでにファイヤーベースにとんでいくぜ</summary>
        public static void log(string id)
        {
            //ログ記録
            PermanentPurchaseHistory history = new PermanentPurchaseHistory();
            history.id = id;
            // DateTime.Now is local time, not UTC.
            history.actionDate = DateTime.Now;
            
            //ここのリストに溜まっていくの
            DatabaseManager.i.purchaseHistoryList.Add(history);
            //セーブ
            DatabaseManager.i.saveForPurchaseHistory();

            // Runs after the save, so the event is sent only once the save call has returned.
            firebase(id);
        }

        /// <summary>課金記録をファイヤーベースに送る</summary>
        private static void firebase(string id)
        {
            Tack.GoogleFirebase.AnalyticsWrapper.sendEvent("PURCHASE", id);
        }
    }
}
