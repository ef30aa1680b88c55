/*
 * Handles footer buttons: the trash button spends points to replace the current units, and the
 * point display opens the purchase screen. The trash label shows the current cost, and the button
 * is enabled only while points cover that cost. Both are refreshed at Start and after each trash
 * use.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanlemex.UnitModule;

namespace Lanlemex.UIModule
{
    public class FooterCanvas : MonoBehaviour
    {
        public GameObject trashArea;

        void Start()
        {
            renderTrashArea();
        }

        public void onClickButton(GameObject button)
        {
            switch (button.name)
            {
                case "TrashButton":
                    useTrash();
                    renderTrashArea();
                    break;
                case "Point":                    
					// While two or more fingers are down, the tap does nothing.
					if (TapWrapper.getFingerCount() < 2)
					{
						_purchaseOpen();
					}
                    break;
            }
        }

        void _purchaseOpen()
        {
            // The purchase screen stays closed unless begginer is true, and an offline device gets
            // the offline dialog instead.
            if(!ManagerBase<DatabaseManager>.i.tutorialData.begginer)
            {
                return;
            }
            if(!GameUtil.isNetworkOnline())
            {
                DialogManager.showNetworkOfflineDialog();
                return;
            }
            FindObjectOfType<UIPurchaseCanvas>().show();
        }

        void useTrash()
        {
            HelpItemData hid = HelpItemLogic.getHelpItemData(HelpItemType.TRASH);
            // Trash can be used at most five times. The cost is read before use_count is
            // incremented, so the points taken match the price that was shown.
            if (hid.use_count >= 5)
            {
                return;
            }

            int cost = HelpItemLogic.getCost(hid);

            FindObjectOfType<PointModel>().detachPoint(cost);
            hid.use_count++;
            FindObjectOfType<UnitManager>().dropUnits();
            FindObjectOfType<UnitManager>().createUnitObjects();
        }

        void renderTrashArea()
        {
            HelpItemData hid = HelpItemLogic.getHelpItemData(HelpItemType.TRASH);
            int cost = HelpItemLogic.getCost(hid);
            trashArea.GetComponentInChildren<Text>().text = cost.ToString();
            if(ManagerBase<DatabaseManager>.i.pointData.point >= cost)
            {
                trashArea.GetComponentInChildren<Button>().interactable = true;
            }else{
                trashArea.GetComponentInChildren<Button>().interactable = false;
            }
        }
    }
}
