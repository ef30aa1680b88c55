/*
 * Keeps a small array of unit pieces, each a GameObject built from one UnitData's hex list, and
 * moves them between spawning, placement on the map and removal. Unit data lives in the shared
 * DatabaseManager unitDataList: createUnitObjects fills empty slots from it and marks each chosen
 * entry OPENED with its slot index, setUnitToMap copies a unit's hexes onto the nearest map hexes
 * and deletes its data, and finishSetUnitToMap clears the slot and tops the data list up again.
 * checkMerge and checkChain then score the placed hexes. init must run before any slot is read;
 * Start calls it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Lanlemex.GameModule;

namespace Lanlemex.UnitModule {
	// 管理クラス
	public class UnitManager : MonoBehaviour {
		/// <summary>
		/// Slot array indexed by position; a null entry is an empty slot. It holds COUNT slots, or
		/// a single slot during the first tutorial round.
		/// </summary>
		public GameObject[] units;

		/// <summary>
		/// Uniform scale applied to each unit's root object in createUnitObject.
		/// </summary>
		public static float SCALE = 0.8f;
		/// <summary>
		/// Normal number of slots; it sets the length of units in init and when leaving the
		/// tutorial's single slot.
		/// </summary>
		public static int COUNT = 3;

		private void Start() {
			init();
		}
		
		//初期化
		public void init() {
			// Copies the deck's nature and count lists from the database deck data into the
			// UnitDeck singleton.
			UnitDeck.getDeck().natureList = ManagerBase<DatabaseManager>.i.deckData.natureTypeList;
			UnitDeck.getDeck().countList = ManagerBase<DatabaseManager>.i.deckData.countList;

			// Starts with every slot null so the first createUnitObjects fills all of them.
			units = new GameObject[UnitManager.COUNT];
		}

		// ユニットを生成する
		public void createUnitObjects() {
			//ユニットデータの生成
			if (TutorialLogic.isTutor() && ManagerBase<DatabaseManager>.i.unitDataList.Count == 0) {
				//チュートリアル初回時。
				units = new GameObject[1];
				// First tutorial round with no unit data yet: one slot, filled from the tutorial
				// data set.
				createUnitDataListTutorial();
			} else {
				// 初回生成時のみ３つ配置。
				if (!ManagerBase<DatabaseManager>.i.unitDataList.Exists(a => a.canMove == false)
					&& units.Length == 1) {
					// Goes back from the single tutorial slot to COUNT slots, but only while no
					// unit data has canMove set to false.
					units = new GameObject[UnitManager.COUNT];
				}
				createUnitDataList();
			}

			//ユニットオブジェクトの生成
			for (int i = 0; i < units.Length; i++) {
				// Only empty slots are filled; occupied slots keep their current object.
				if (units[i] == null) {
					// Picks data in priority order: data already OPENED for this slot, then CLOSED
					// data with a develop_id, then any CLOSED data. The last lookup uses First, so
					// at least one CLOSED entry must exist or it throws.
					UnitData unitData = ManagerBase<DatabaseManager>.i.unitDataList.Where(a => a.status == UnitData.Status.OPENED && a.index == i).FirstOrDefault();
					if (unitData == null) {
						unitData = ManagerBase<DatabaseManager>.i.unitDataList.Where(a => a.status == UnitData.Status.CLOSED && a.develop_id != null).FirstOrDefault();
					}
					if (unitData == null) {
						unitData = ManagerBase<DatabaseManager>.i.unitDataList.Where(a => a.status == UnitData.Status.CLOSED).First();
					}
					// Recording the slot and marking OPENED keeps later slots from taking the same
					// entry and lets the next call find it again for this slot.
					unitData.index = i;
					unitData.status = UnitData.Status.OPENED;
					GameObject unit = createUnitObject(unitData);
					float y = 12;
					if (GameUtil.isVerticalLongDevice()) {
						y += 1f;
					}
					// Three columns at x = -6, 0, 6 and rows 5 apart. Example: i = 2 gives x =
					// 2*6-6 = 6 and y = 0 - 12 = -12, or -13 on a tall device.
					Vector2 pos = new Vector2(i % 3 * 6 - 6, i / 3 * 5 - y);
					// A single slot sits centered at x 0.
					if (units.Length == 1) pos = new Vector2(0, 0 - y);
					
					//発生位置
					unit.transform.position = new Vector2(pos.x, pos.y - 10);
					// Develop units start at the harvest gauge matching the develop hex's nature
					// and fly to the slot; the gauge's RectTransform position is converted to a
					// world point with the main camera.
					if (unitData.develop_id != null) {
						NatureType targetNatureType = unitData.hexList.Where(a => a.develop_id != null).First().natureType;
						GameObject gauge = UnityEngine.GameObject.FindObjectsOfType<UIModule.UIHarvestGauge>().Where(a => a.targetNatureType == targetNatureType).First().gameObject;
						RectTransform rt = gauge.GetComponent<RectTransform>();
						Vector3 pworld = Vector3.one;
						RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, (Vector2)rt.position, Camera.main, out pworld);
						unit.transform.position = pworld;
						unit.transform.DOLocalMove(pos, 1.0f).SetEase(Ease.OutExpo).OnComplete(() => {
						});
					} else {
						// Ordinary units rise from 10 below the slot with an overshoot ease.
						unit.transform.DOLocalMove(pos, 0.3f).SetEase(Ease.OutBack);
					}
					// startPosition keeps the resting slot position for the Unit component.
					unit.GetComponent<Unit>().startPosition = pos;
					unit.GetComponent<Unit>().adjustCenter();
					units[i] = unit;
				}
			}
		}

		/// <summary>
		/// Adds a develop unit as CLOSED; createUnitObjects prefers such data over plain CLOSED
		/// data, and createUnitObjectForce takes the latest one.
		/// </summary>
		public void createUnitData(DevelopMaster developMaster) {
			UnitData unitData = UnitLogic.makeUnitDataDevelop(developMaster);
			unitData.status = UnitData.Status.CLOSED;
			ManagerBase<DatabaseManager>.i.unitDataList.Add(unitData);
		}

		/// <summary>
		/// Takes the last CLOSED develop unit data and the hex in mostChainList with the highest
		/// mergePlus, keeping the first on ties since the comparison is strict.
		/// </summary>
		public void createUnitObjectForce(List<GameObject> mostChainList) {
			UnitData unitData = ManagerBase<DatabaseManager>.i.unitDataList.Where(a => a.status == UnitData.Status.CLOSED && a.develop_id != null).LastOrDefault();
			NatureType targetNatureType = unitData.hexList.Where(a => a.develop_id != null).First().natureType;
			GameObject targetObject = null;
			foreach (GameObject chainHex in mostChainList) {
				if (targetObject == null) {
					targetObject = chainHex;
				} else if (chainHex.GetComponent<Hex>().getHexData().mergePlus > targetObject.GetComponent<Hex>().getHexData().mergePlus) {
					targetObject = chainHex;
				}
			}

			unitData.hexList.Where(a => a.develop_id != null).First().mergePlus = targetObject.GetComponent<Hex>().getHexData().mergePlus;
			// A zero bonus is stored as -1, so checkMerge still sees a nonzero mergePlus and takes
			// the whole-nature path, while its total starts from 0 because -1 is reset there.
			if (unitData.hexList.Where(a => a.develop_id != null).First().mergePlus == 0) {
				unitData.hexList.Where(a => a.develop_id != null).First().mergePlus = -1;
			}
			GameObject unit = createUnitObject(unitData);

			//判定オブジェクトのポジションを出現させるじしょうのポジションにしとく
			Vector2 pos = targetObject.transform.position - unit.transform.GetChild(0).transform.localPosition;
			
			GameObject gauge = UnityEngine.GameObject.FindObjectsOfType<UIModule.UIHarvestGauge>().Where(a => a.targetNatureType == targetNatureType).First().gameObject;
			RectTransform rt = gauge.GetComponent<RectTransform>();
			Vector3 pworld = Vector3.one;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, (Vector2)rt.position, Camera.main, out pworld);
			unit.transform.position = pworld;
			// The 0.01 second tween is nearly instant; on completion the target hex is cleared to
			// NONE and the unit is passed to the current state, which must be a LevelupForceState
			// for the cast to succeed.
			unit.transform.DOLocalMove(pos, 0.01f).SetEase(Ease.OutExpo).OnComplete(() => {
				targetObject.GetComponent<Hex>().getHexData().hexType = HexType.NONE;
				((LevelupForceState)ManagerBase<GameStateManager>.i.state).setUnitObject(unit);
			});
		}

		/// <summary>
		/// Returns false at once when the map has no NONE hex; otherwise true as soon as one unit
		/// has any legal placement. Every slot must hold an object here.
		/// </summary>
		public bool isExistSetableUnit() {
			if (!ManagerBase<DatabaseManager>.i.hexDataList.Exists(a => a.hexType == HexType.NONE)) {
				return false;
			}

			bool isAnyUnitSetable = false;
			foreach (GameObject unit in units) {
				List<HexAbstractData> unitHexData = unit.GetComponent<Unit>().hexObjectList.Select(a => a.GetComponent<Hex>().getHexData()).ToList();

				List<HexAbstractData> setableList = UnitLogic.getCanSetHexList(unitHexData, ManagerBase<DatabaseManager>.i.hexDataList);
				if (setableList.Count > 0) {
					isAnyUnitSetable = true;
					break;
				}
			}
			return isAnyUnitSetable;
		}

		// マップに配置する
		public void setUnitToMap(GameObject unitObject) {
			// The unit data is removed right away while the hex move tweens still run; the
			// GameObject stays in its slot until finishSetUnitToMap.
			Unit unitComponent = unitObject.GetComponent<Unit>();
			List<GameObject> unitHexList = unitObject.GetComponent<Unit>().hexObjectList;
			foreach (GameObject _unitHex in unitHexList) {
				GameObject nearMapHexObject = HexLogic.getNearHexObjectFromWorldPosition(ManagerBase<MapManager>.i.getHexObjectList(), _unitHex.transform.position);
				HexAbstractData hexData = nearMapHexObject.GetComponent<Hex>().getHexData();
				// Copies the four hex fields onto the nearest map hex, so the map data changes
				// before the animation ends.
				hexData.hexType = _unitHex.GetComponent<Hex>().getHexData().hexType;
				hexData.natureType = _unitHex.GetComponent<Hex>().getHexData().natureType;
				hexData.develop_id = _unitHex.GetComponent<Hex>().getHexData().develop_id;
				hexData.mergePlus = _unitHex.GetComponent<Hex>().getHexData().mergePlus;
				// Two yoyo loops shrink to 0.9 and return, 0.2 seconds in all.
				_unitHex.transform.DOScale(Vector2.one * 0.9f, 0.1f).SetLoops(2, LoopType.Yoyo);
				_unitHex.transform.DOMove(nearMapHexObject.transform.position, 0.2f).OnComplete(() => {
					// Rendering waits for the move so the map hex changes look only when the unit
					// hex arrives.
					nearMapHexObject.GetComponent<HexRenderer>().render();
					connectRender(nearMapHexObject);
				});
			}
			ManagerBase<DatabaseManager>.i.unitDataList.Remove(unitComponent.unitData);
		}

		/// <summary>
		/// Returns one map hex per unit hex, in the unit's hex order, matched first by nearest
		/// position and then by x and y.
		/// </summary>
		public List<GameObject> getTargetHexObjectList(GameObject unitObject) {
			List<GameObject> hexObjectList = unitObject.GetComponent<Unit>().hexObjectList;
			List<GameObject> targetHexObjectList = new List<GameObject>();
			foreach (GameObject hexObject in hexObjectList) {
				GameObject target = HexLogic.getNearHexObjectFromWorldPosition(ManagerBase<MapManager>.i.getHexObjectList(), hexObject.transform.position);
				int x = target.GetComponent<Hex>().getHexData().x;
				int y = target.GetComponent<Hex>().getHexData().y;
				GameObject hexObjectOnMap = ManagerBase<MapManager>.i.getHexObjectList().Where(a => a.GetComponent<Hex>().getHexData().x == x && a.GetComponent<Hex>().getHexData().y == y).First();
				targetHexObjectList.Add(hexObjectOnMap);
			}
			return targetHexObjectList;
		}

		public List<GameObject> checkMerge(List<GameObject> hexList) {
			// -1 is passed on to mergeEffect as the index.
			return checkMerge(hexList, -1);
		}
		/// <summary>
		/// With a nonzero mergePlus on the develop hex, the chain is every NATURE hex of its nature
		/// on the map; otherwise HexLogic builds the chain from the placed hexes.
		/// </summary>
		public List<GameObject> checkMerge(List<GameObject> hexList, int index) {
			int player_id = PlayerLogic.getPlayerId();
			bool isDevelop = hexList.Exists(a => a.GetComponent<Hex>().getHexData().develop_id != null);
			
			List<GameObject> chainHexList = new List<GameObject>();
			int mergePlus = 0;
			if (isDevelop) {
				mergePlus = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().GetComponent<Hex>().getHexData().mergePlus;
			}
			if (mergePlus != 0) {
				// プラス付きHEXを含むイレギュラーな場合。
				if (isDevelop) {
					NatureType natureType = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().GetComponent<Hex>().getHexData().natureType;
					chainHexList = ManagerBase<MapManager>.i.getHexObjectList().Where(a => a.GetComponent<Hex>().getHexData().hexType == HexType.NATURE && a.GetComponent<Hex>().getHexData().natureType == natureType).ToList();
				}
			} else {
				chainHexList = HexLogic.getChainHexObjectListForMerge(hexList, ManagerBase<MapManager>.i.getHexObjectList());
			}

			// development
			List<GameObject> harvestDummies = new List<GameObject>();
			if (isDevelop) {
				string develop_id = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().GetComponent<Hex>().getHexData().develop_id;
				NatureType natureType = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().GetComponent<Hex>().getHexData().natureType;
				DevelopMaster currentMaster = MasterManager.developMasterList.Where(a => a.develop_id == develop_id).First();

				//ダミー作成
				int tmpAmount = 0;
				// Total starts from the develop hex's own bonus, with -1 counting as 0.
				tmpAmount = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().GetComponent<Hex>().getHexData().mergePlus;
				if (tmpAmount == -1) {
					tmpAmount = 0;
				}
				foreach (GameObject chainHex in chainHexList) {
					// Hexes of the placed unit are skipped, so only absorbed map hexes add to the
					// total.
					if (!hexList.Exists(a => a == chainHex)) {
						HexAbstractData hexData = chainHex.GetComponent<Hex>().getHexData();
						HexAbstractData _hexData = chainHex.GetComponent<Hex>().getCloneHexData();
						DevelopMaster developMaster = MasterManager.developMasterList.Where(a => a.develop_id == hexData.develop_id).FirstOrDefault();
						if (developMaster != null) {
							// Each absorbed hex adds its develop master's harvest, or 1 if it has
							// none, plus its mergePlus. Example: two plain hexes with bonus 0 and
							// one develop hex with harvest 3 and bonus 2 give 1+1+3+2 = 7.
							tmpAmount += developMaster.harvest;
						} else {
							tmpAmount++;
						}
						tmpAmount += hexData.mergePlus;
						// The absorbed hex is emptied, then it and its neighbours are re-rendered.
						hexData.hexType = HexType.NONE;
						hexData.develop_id = null;
						hexData.mergePlus = 0;
						// A merge dummy for the effect is made only when the cloned data has no
						// develop_id.
						if (_hexData.develop_id == null) {
							GameObject dummy = ManagerBase<VisitorEffectManager>.i.createMergeDummy(chainHex);
							harvestDummies.Add(dummy);
						}
						chainHex.GetComponent<HexRenderer>().render();
						connectRender(chainHex);
					}
				}
				
				// The merged hex's develop level comes from its nature and the summed amount.
				currentMaster = DevelopLogic.getDevelopMasterFromNatureAmount(natureType, tmpAmount, MasterManager.developMasterList);
				
				GameObject hexObject = hexList.Where(a => a.GetComponent<Hex>().getHexData().develop_id != null).First().gameObject;
				GameObject targetDummy = ManagerBase<VisitorEffectManager>.i.createMergeDummy(hexObject);
				hexObject.GetComponent<Hex>().getHexData().develop_id = currentMaster.develop_id;
				// Stores the whole total as mergePlus, so a later merge starts from it and, being
				// nonzero, takes the whole-nature path.
				hexObject.GetComponent<Hex>().getHexData().mergePlus = tmpAmount;
				// The merged hex is rendered only after the dummies' effect finishes.
				ManagerBase<VisitorEffectManager>.i.mergeEffect(harvestDummies, targetDummy, index, () => {
					hexObject.GetComponent<HexRenderer>().render();
					connectRender(hexObject);
				});
			}
			return chainHexList;
		}

		public List<GameObject> checkChain(List<GameObject> hexList) {
			int player_id = PlayerLogic.getPlayerId();
			// comboCount is the number of placed hexes that each have a nonempty chain; more than
			// one shows the combo canvas and plays the combo sound.
			int comboCount = 0;
			foreach (GameObject hex in hexList) {
				List<GameObject> chainList = HexLogic.getChainHexObject(hex, ManagerBase<MapManager>.i.getHexObjectList());
				if (chainList.Count > 0) {
					comboCount++;
				}
			}
			if (comboCount > 1) {
				GameObject _combo = GameObject.Instantiate(PrefabFinder.getPrefab("Prefab/UI/ComboCanvas"));
				_combo.transform.position = HexLogic.getCenterPositionFromHexList(hexList);
				_combo.GetComponentInChildren<Lanlemex.UIModule.UIComboRenderer>().render(comboCount);
				ManagerBase<SoundManager>.i.combo(comboCount);
			}
			int totalScore = 0;

			List<GameObject> sortedList = HexLogic.getChainHexObjectList(hexList, ManagerBase<MapManager>.i.getHexObjectList());
			// hexList must not be empty; the chain is ordered around its first hex, which also
			// sets the order of the material effect.
			sortedList = HexLogic.sortRoundList(hexList[0], sortedList);
			// Buckets for the three natures; the nature derived from every material id must be one
			// of these or the indexer throws.
			Dictionary<NatureType, int> harvestDictionary = new Dictionary<NatureType, int>();
			harvestDictionary.Add(NatureType.RED, 0);
			harvestDictionary.Add(NatureType.GREEN, 0);
			harvestDictionary.Add(NatureType.BLUE, 0);

			foreach (GameObject hexObject in sortedList) {
				HexAbstractData hexData = hexObject.GetComponent<Hex>().getHexData();
				DevelopMaster developMaster = DevelopLogic.getDevelopMasterFromHexData(hexData, MasterManager.developMasterList);
				// HexHarvest材料取得
				HexHarvestMaster hexHarvestMaster = HarvestLogic.getHarvestMasterFromDevelop(developMaster, MasterManager.hexHarvestMasterList);

				foreach (MaterialAmount materialAmount in hexHarvestMaster.getMaterialList) {
					MaterialMaster materialMaster = MaterialLogic.getMaterialMasterFromMaterialAmount(MasterManager.materialMasterList, materialAmount);
					MaterialPlayerData materialPlayerData = MaterialLogic.getMaterialPlayerData(player_id, ManagerBase<DatabaseManager>.i.materialPlayerDataList, materialMaster);
					int plus = materialAmount.amount;
					// Gain is (amount + mergePlus) times the combo multiplier. Example: amount 2,
					// bonus 3 and multiplier 2 give 10, added to the material, the score and the
					// nature bucket.
					plus = plus + hexData.mergePlus;
					plus *= HarvestLogic.getMulti(comboCount);
					materialPlayerData.amount += plus;
					totalScore += plus;

					NatureType natureType = MaterialLogic.getNatureTypeFromMaterialMasterId(materialAmount.material_master_id);
					harvestDictionary[natureType] += plus;
				}
			}

			ManagerBase<VisitorEffectManager>.i.materialAppear(sortedList, comboCount, () => {
				// Other code waits for this notification after the harvest animation.
				NotificationCenter.DefaultCenter.PostNotification(this, "onHarvestAnimationEnd");
			});
			foreach (var pair in harvestDictionary) {
				NatureType _natureType = pair.Key;
				int _amount = pair.Value;
				// Gauges with nothing harvested are skipped.
				if (_amount < 1) {
					continue;
				}

				GameObject gaugeObject = UnityEngine.GameObject.FindObjectOfType<Lanlemex.UIModule.UIHarvestGaugeManager>().gaugeList.Where(a => a.GetComponent<Lanlemex.UIModule.UIHarvestGauge>().targetNatureType == _natureType).First();
				gaugeObject.GetComponent<Lanlemex.UIModule.UIHarvestGauge>().eatingElements(_amount);
			}
			PlayerData _playerData = ManagerBase<DatabaseManager>.i.playerDataList.Where(a => a.player_id == player_id).First();
			int _currentScore = _playerData.score;
			_currentScore += totalScore;
			// Adds the round's total to the player's score; passing the best score updates it and
			// sets the flag.
			_playerData.score = _currentScore;

			if (_currentScore > ManagerBase<DatabaseManager>.i.userData.best_score) {
				ManagerBase<DatabaseManager>.i.userData.best_score = _currentScore;
				ManagerBase<DatabaseManager>.i.gameData.is_best_score = true;
			}
			if (comboCount > 1) {
				NotificationCenter.DefaultCenter.PostNotification(this, "onCombo");
			}
			return sortedList;
		}

		/// <summary>
		/// Slot i starts totalTime/n*i later and shakes for the remaining time, so all end
		/// together. Example: 0.9 seconds and 3 slots give delays 0, 0.3, 0.6 and durations 0.9,
		/// 0.6, 0.3.
		/// </summary>
		public void shake(float totalTime) {
			for (int i = 0; i < units.Length; i++) {
				GameObject unit = units[i];
				if (unit != null) {
					float time = totalTime - totalTime / units.Length * i;
					unit.transform.DOShakePosition(time, 0.5f, 10, 90.0f, false, true).SetDelay(totalTime / units.Length * i);
				}
			}
		}

		public void hideUnitObjects() {
			foreach (GameObject unit in units) {
				if (unit != null) {
					// Only moves units down to y -40; slots keep their objects.
					unit.transform.DOLocalMoveY(-40.0f, 0.5f).SetEase(Ease.InBack).SetDelay(0.3f);
				}
			}
		}

		/// <summary>
		/// Neighbour connection graphics depend on this hex, so the hex and every hex in each
		/// direction are redrawn.
		/// </summary>
		private void connectRender(GameObject hexObject) {
			List<GameObject> aroundList = HexLogic.getHexObjectListFromDirections(hexObject, ManagerBase<MapManager>.i.getHexObjectList(), HexLogic.getDirections());
			aroundList.Add(hexObject);
			foreach (GameObject _hexObject in aroundList) {
				_hexObject.GetComponent<HexConnectRenderer>().render();
			}
		}

		// マップにセットしたユニットを消す
		public void finishSetUnitToMap(GameObject unitObject, List<GameObject> chainList) {
			// Clears every slot holding this object.
			for (int i = 0; i < units.Length; i++) {
				if (units[i] == unitObject) {
					units[i] = null;
				}
			}
			GameObject.Destroy(unitObject);
			// Only data is refilled here; objects appear on the next createUnitObjects.
			createUnitDataList();
		}

		/// <summary>
		/// Drops units without a develop_id and frees their slots; develop units stay. Every slot
		/// must hold an object.
		/// </summary>
		public void dropUnits() {
			for (int i = 0; i < units.Length; i++) {
				GameObject unit = units[i];
				if (unit.GetComponent<Unit>().unitData.develop_id == null) {
					dropUnit(unit);
					units[i] = null;
				}
			}
		}

		/// <summary>
		/// Empties every slot; null slots pass through dropUnit, which ignores them.
		/// </summary>
		public void dropUnitsForce() {
			for (int i = 0; i < units.Length; i++) {
				GameObject unit = units[i];
				dropUnit(unit);
				units[i] = null;
			}
		}

		public void dropUnit(GameObject unitObject) {
			GameObject unit = unitObject;
			if (unit != null) {
				Unit unitComponent = unit.GetComponent<Unit>();
				//Delete
				ManagerBase<DatabaseManager>.i.unitDataList.Remove(unitComponent.unitData);
				GameObject.Destroy(unitObject);
			}
		}

		//全てセットした時に、DBにあるデータを取得し、足りない分を作成する。
		private void createUnitDataList() {
			// Tops the list up to three entries. Example: one entry left gives 2 new ones; three
			// or more give none.
			int createCount = 3 - ManagerBase<DatabaseManager>.i.unitDataList.Count;
			List<UnitData> unitDataList = new List<UnitData>();

			for (int i = 0; i < createCount; i++) {
				//ユニットのnature分布を決める
				int unitCount = UnitLogic.makeUnitCount();
				//AIを使えるか
				bool useAI = UnitAI.canUseAI(ManagerBase<DatabaseManager>.i.levelDataList.Max(a => a.level));
				if (useAI) {
					UnitData unitData = UnitAI.makeUnitData(ManagerBase<DatabaseManager>.i.hexDataList, unitCount);
					if (unitData != null) {
						unitDataList.Add(unitData);
						continue;
					}
				}
				UnitData _unitData = new UnitData();
				_unitData.status = UnitData.Status.CLOSED;
				// Random unit: positions for unitCount hexes, then hex data built from them.
				List<Vector2> takePositionList = UnitLogic.makePositionList(unitCount);
				//ユニットの配置を決める
				List<HexAbstractData> hexList = UnitLogic.makeUnit(takePositionList);
				_unitData.hexList = hexList;
				unitDataList.Add(_unitData);
			}
			foreach (UnitData _unitData in unitDataList) {
				// Data作成
				ManagerBase<DatabaseManager>.i.unitDataList.Add(_unitData);
			}

		}
		//全てセットした時に、DBにあるデータを取得し、足りない分を作成する。
		private void createUnitDataListTutorial() {
			// Tutorial data is always stored as CLOSED so createUnitObjects can pick it.
			List<UnitData> unitDataList = UnitLogic.makeUnitDataListTutorial();
			foreach (UnitData _unitData in unitDataList) {
				_unitData.status = UnitData.Status.CLOSED;
				// Data作成
				ManagerBase<DatabaseManager>.i.unitDataList.Add(_unitData);
			}
		}

		//ユニットの生成
		private GameObject createUnitObject(UnitData unitData) {
			// The root UNIT holds the collider and scale; a WRAPPER child one unit down holds the
			// hexes, and createUnitObjectForce relies on it being child 0.
			GameObject unit = new GameObject("UNIT");
			Unit _unit = unit.AddComponent<Unit>();
			GameObject unitLocusWrapper = new GameObject("WRAPPER");
			unitLocusWrapper.transform.position = Vector2.down;
			unitLocusWrapper.transform.SetParent(unit.transform, false);
			//ユニットを構成する3Hexを生成
			foreach (HexAbstractData hexData in unitData.hexList) {
				// Each hex's world position is set before parenting with worldPositionStays false,
				// so it becomes its local offset inside the wrapper.
				GameObject _hex = _createUnitHexObject(hexData);
				_hex.transform.localScale = Vector2.one * 1.0f;
				_hex.transform.SetParent(unitLocusWrapper.transform, false);
				_unit.hexObjectList.Add(_hex);
			}
			BoxCollider2D collider = unit.AddComponent<BoxCollider2D>();
			// An 8 by 8 box collider covers the whole unit on the root object.
			collider.size = Vector2.one * 8;
			_unit.transform.localScale = Vector3.one * SCALE;
			_unit.init(unitData);
			return unit;
		}

		//ユニットを構成するHex1つ生成
		private GameObject _createUnitHexObject(HexAbstractData hexData) {
			// The object name carries the hex coordinates.
			GameObject _hex = new GameObject("UNIT_HEX_" + hexData.x + "_" + hexData.y);
			_hex.transform.position = HexLogic.toWorldPosition(new Vector2(hexData.x, hexData.y));
			Hex hex = _hex.AddComponent<Hex>();
			hex.init(hexData);
			HexRenderer renderer = _hex.AddComponent<HexRenderer>();
			renderer.init();
			renderer.render();
			// Draws unit hexes on the "Unit" sorting layer.
			renderer.sortingLayer("Unit");
			return _hex;
		}
	}
}
