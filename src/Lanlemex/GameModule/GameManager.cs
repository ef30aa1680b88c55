/*
 * Boots the game scene and drives its top-level lifecycle. Awake loads master tables, then init
 * loads saved data from DatabaseManager and fills each missing record with defaults before the map
 * and tutorial start, so later calls can rely on gameData, userData, tutorialData and the hex list
 * existing. nextTurn, gameOver, revivalExecute, restart and reset are called from elsewhere. Each
 * one saves through DatabaseManager, switches the GameStateManager state or posts
 * NotificationCenter events that UI observers react to.
 */
using System.Linq;
using Lanlemex.TutorialModule;
using Lanlemex.UIModule;
using Tack;
using UnityEngine;

namespace Lanlemex.GameModule
{
	using GameBalanceLogic = Lanlemex.GameBalanceLogic;

	public class GameManager : MonoBehaviour
	{
		void Awake()
		{
			MasterManager.loadMasters();
			this.init();

			// Logs the generated level balance table once per startup and changes no data.
			_printBalance();
		}

		void Update()
		{
		}

		public void init()
		{
			// Saved data is loaded first. Each check below creates a default only for a record the
			// load left null or empty, so existing saved records are not replaced here.
			ManagerBase<DatabaseManager>.i.loadAll();

			if (ManagerBase<DatabaseManager>.i.gameData == null)
			{
				var gameData = new GameData();
				ManagerBase<DatabaseManager>.i.gameData = gameData;
			}

            if (ManagerBase<DatabaseManager>.i.playerDataList.Count == 0)
            {
                // A fresh save gets a single player with id 1.
                var playerData = new PlayerData()
                {
                    player_id = 1
                };
                
                ManagerBase<DatabaseManager>.i.playerDataList.Add(playerData);
            }
                
            if (ManagerBase<DatabaseManager>.i.userData == null)
            {
				var permanentUserData = new PermanentUserData();
				ManagerBase<DatabaseManager>.i.userData = permanentUserData;
            }

            if (ManagerBase<DatabaseManager>.i.pointData == null)
            {
                var permanentPointData = new PermanentPointData();
                // A new install starts with 100 points.
                permanentPointData.point = 100;
                ManagerBase<DatabaseManager>.i.pointData = permanentPointData;
            }

            if (ManagerBase<DatabaseManager>.i.tutorialData == null)
            {
                var permanentTutorialData = new PermanentTutorialData();
                ManagerBase<DatabaseManager>.i.tutorialData = permanentTutorialData;
            }
            
            if (ManagerBase<DatabaseManager>.i.hexDataList.Count == 0)
            {
                // The hex map is generated only when no saved hexes exist, so a resumed game keeps
                // its board.
                var dataList = MapLogic.makeHexAbstractDataList();
                ManagerBase<DatabaseManager>.i.hexDataList = dataList;
            }

            if (ManagerBase<DatabaseManager>.i.deckData == null)
            {
                var deckData = new DeckData();
                ManagerBase<DatabaseManager>.i.deckData = deckData;
            }

            if (ManagerBase<DatabaseManager>.i.featureData == null)
            {
                var featurePurchaseData = new PermanentPurchaseFeature();
                ManagerBase<DatabaseManager>.i.featureData = featurePurchaseData;
            }
            
			// Runs after every default above is in place, so the map manager starts from a
			// complete data set.
			ManagerBase<MapManager>.i.init();
            
            // The two checks exclude each other. A non-beginner at turn 0 gets the tutorial, a
            // beginner gets onGameInit, and a non-beginner past turn 0 gets neither.
            if(!ManagerBase<DatabaseManager>.i.tutorialData.begginer && ManagerBase<DatabaseManager>.i.gameData.turn == 0){
                FindObjectOfType<TutorialManager>().init();
            }

			if (ManagerBase<DatabaseManager>.i.tutorialData.begginer)
			{
				NotificationCenter.DefaultCenter.PostNotification(this, "onGameInit");
			}
		}

		/// <summary>
		/// Seeds level data for each nature type at the given level and places one nature hex per
		/// type, but only while both the unit and level lists are still empty. Each type gets up to
		/// 100 random picks to find a NONE hex, and if all 100 land on used hexes that type gets no
		/// hex. Finally marks the player as a beginner.
		/// </summary>
		private void debugLevel(int level)
		{
			if (ManagerBase<DatabaseManager>.i.unitDataList.Count != 0)
			{
				return;
			}

			if (ManagerBase<DatabaseManager>.i.levelDataList.Count != 0)
			{
				return;
			}

			var levelData = GameBalanceLogic.makeLevelData(level);

			var player_id = PlayerLogic.getPlayerId();
			var natureTypeList = UnitLogic.getNatureTypeList();
			foreach (var type in natureTypeList)
			{
				var levelDataItem = new LevelData()
				{
					player_id = player_id,
					natureType = type,
					level = level,
				};
				ManagerBase<DatabaseManager>.i.levelDataList.Add(levelDataItem);

				//  Add Nature in Hex
				//　とりあえず最初にこのNatureがでることを保証.
				for (int hexCounter = 0; hexCounter < 100; ++hexCounter)
				{
					// Random.Range with ints excludes the upper bound, so i is always a valid
					// index from 0 to Count-1.
					var i = UnityEngine.Random.Range(0, ManagerBase<DatabaseManager>.i.hexDataList.Count);
					var hex = ManagerBase<DatabaseManager>.i.hexDataList[i];
					if (hex.hexType == HexType.NONE)
					{
						hex.hexType = HexType.NATURE;
						hex.natureType = type;
						hex.mergePlus = levelData.stack; //  最大stackに合わせる
						break;
					}
				}
			}

			ManagerBase<DatabaseManager>.i.tutorialData.begginer = true;
		}

		public void initNotify()
		{
			NotificationCenter.DefaultCenter.PostNotification(
				this,
				"onChangePlayerData"
			);
		}

		public void nextTurn()
		{
			// The turn is advanced and the state is cleared before saving, so a save resumes at
			// the new turn with no leftover state such as revival.
			ManagerBase<DatabaseManager>.i.gameData.turn++;
            ManagerBase<DatabaseManager>.i.gameData.state = string.Empty;

            // Turns taken during the tutorial are not saved.
            if (!TutorialLogic.isTutor())
            {
                ManagerBase<DatabaseManager>.i.saveForGame();
            }
		}

		//  MARK:UI呼び出し.
		public void ranking()
		{
			if (GameUtil.isNetworkOnline())
			{
				RankingUtility.ShowLeaderboardUI();
			}
			else
			{
				DialogManager.showNetworkOfflineDialog();
			}
		}

		public void gameOver(){
            // score
			var player_id = PlayerLogic.getPlayerId();
			// First needs a player record for the current id and throws when none exists.
			var score = ManagerBase<DatabaseManager>.i.playerDataList.First(a => a.player_id == player_id).score;

            // coin
			ManagerBase<DatabaseManager>.i.userData.play_count++;
            // play_count is incremented before the conversion, so the first game over passes 1 to
            // scoreToCoin.
            var playCount = ManagerBase<DatabaseManager>.i.userData.play_count;

			var gotCoin = ScoreLogic.scoreToCoin(score, playCount);

			// A gift_coin of -1 blocks the award. Any value from 0 up is replaced by this game's
			// coins, so gift_coin 0 with gotCoin 40 becomes 40.
			if (ManagerBase<DatabaseManager>.i.gameData.gift_coin > -1) {
				ManagerBase<DatabaseManager>.i.gameData.gift_coin = gotCoin;
			}

			FindObjectOfType<UIMainCanvas>().showResultView();

			// Analytics
			var levelDataList = ManagerBase<DatabaseManager>.i.levelDataList;
			// Max throws on an empty sequence, so the level and hex lists must each hold at least
			// one entry here.
			var maxLevel = levelDataList.Max(a => a.level);			
			var maxStack = ManagerBase<DatabaseManager>.i.hexDataList.Max(a => a.mergePlus);

			RankingUtility.sendAllRanking();

			Tack.GoogleFirebase.AnalyticsWrapper.sendEvent("GAME_OVER", "score", score);
			Tack.GoogleFirebase.AnalyticsWrapper.sendEvent("GAME_OVER", "max_level", maxLevel);
			Tack.GoogleFirebase.AnalyticsWrapper.sendEvent("GAME_OVER", "max_stack", maxStack);

			NotificationCenter.DefaultCenter.PostNotification(this, "onGameOver");
		}

		public void revival(){
			FindObjectOfType<UIRevivalRewardCanvas>().show();
		}

		public void revivalExecute(){
			// The state is saved before switching to LevelupForceState, so the resumed game finds
			// revival set.
			ManagerBase<DatabaseManager>.i.gameData.state = "revival"; //  状態セット
			ManagerBase<DatabaseManager>.i.saveForGame();
			//　セーブしてゲームを再開する.
			ManagerBase<GameStateManager>.i.changeState(new LevelupForceState());
		}

		public void restart()
		{
			SingletonMonoBehaviour<ObroLin.ADService>.Instance.showInterstitial(100);
            ManagerBase<GameStateManager>.i.changeState(new GameRestartState());
		}
        
		public void reset()
		{
			ManagerBase<DatabaseManager>.i.reset();

			Tack.GoogleFirebase.AnalyticsWrapper.sendEvent("USER", "PLAY_COUNT", ManagerBase<DatabaseManager>.i.userData.play_count);

			// registerTokenしているので、アプリ初回起動時と同じフローを辿ればいい
			FindObjectOfType<AppManager>().registPushToken();
        }
        
        private void _printBalance()
        {
            // Prints one line per level in the form LEVEL:level => amount_i => combo => stack,
            // with each field's value filled in.
            var levelDataList = GameBalanceLogic.makeLevelDataList();
            var text = string.Empty;
            
            foreach (var data in levelDataList)
            {
                var line = string.Concat(
                    "LEVEL:",
                    data.level.ToString(),
                    " => ",
                    data.amount_i.ToString(),
                    " => ",
                    data.combo.ToString(),
                    " => ",
                    data.stack.ToString()
                );
                
                text += line + "\n";
            }
            
            Debug.Log(text);
        }
    }
}
