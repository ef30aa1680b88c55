/*
 * Shows a nature icon whose sprite and color follow the matching harvest gauge. Update looks for
 * the gauge each frame until one is bound and renders once it is found. The onLevelup notification
 * renders the icon again.
 */
using System.Linq;
using Lanlemex.UIModule;
using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex
{
    public class TestMonster : MonoBehaviour
    {
        public NatureType targetNatureType;
        private UIHarvestGauge gauge;
        
		void Awake() {
			NotificationCenter.DefaultCenter.AddObserver (this, "onLevelup");
		}

		void Update () {
			if (gauge == null) {
				// FirstOrDefault returns null when no gauge matches targetNatureType, so a
				// matching gauge must exist by the first Update.
				var obj = FindObjectOfType<UIHarvestGaugeManager> ().gaugeList.FirstOrDefault (a => a.GetComponent<UIHarvestGauge> ().targetNatureType == targetNatureType);
				this.gauge = obj.GetComponent<UIHarvestGauge> ();

				render ();
			}
		}

		private void render(){
			var lv = gauge.getLevel ();

			var type = MaterialLogic.convertNatureTypeToString(targetNatureType);
			var path = "Image/UI/gameicons/" + type;
			// The level is zero-padded to two digits, so level 3 loads the sprite whose path ends
			// in the type name followed by 03.
			GetComponent<Image>().sprite = SpriteFinder.getSprite(path + lv.ToString("00"));

			var master_id = MaterialLogic.getMateriaMasterIdFromNatureType(targetNatureType);
			GetComponent<Image>().color = UILogic.
				getNatureColor(MasterManager.materialMasterList.First(a => a.material_master_id == master_id));
		}

        void onLevelup(){
			render ();
		}
    }
}
