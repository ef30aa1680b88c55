using UnityEngine;
using Solrelio.MapModule;
using Solrelio.MeepleModule;
using Solrelio.UIModule;

namespace Solrelio.GameModule
{
	/// <summary>
	/// Starts the game and counts the actions: each day has the player's action_count actions, the
	/// game ends after day dayMax.
	/// </summary>
	public class GameManager : ManagerBase<GameManager>
	{
		SolrelioDatabaseManager databaseManager;
		MeepleManager meepleManager;

		/// <summary>
		/// True from the end of an action until the meeple is ready again (after the day banner on
		/// a new day, never after the game end), so no report is counted meanwhile.
		/// </summary>
		bool isWaiting = false;

		void Awake()
		{
			SolrelioMasterManager.loadMasters();
			databaseManager = SolrelioDatabaseManager.i;
			if (!databaseManager.loadAll())
			{
				databaseManager.gameData = GameLoggic.makeNewGameData();
				databaseManager.userData = GameLoggic.makeNewUserData();
			}
		}

		/// <summary>
		/// Meeples come before the map: the map is made for the number of players, and the hexes
		/// read the meeples' actions.
		/// </summary>
		void Start()
		{
			meepleManager = FindObjectOfType<MeepleManager>();
			meepleManager.init();
			MapManager.i.init();

			// A saved game that has already ended shows its end again.
			if (databaseManager.gameData.day > databaseManager.gameData.dayMax)
			{
				isWaiting = true;
				FindObjectOfType<GameEndCanvas>().show(false);
				return;
			}
			startDay();
		}

		/// <summary>
		/// Ends the meeple's action. A tile may report the same action more than once (on arrival
		/// and again after something is built there); only the report made while the meeple is
		/// still on its move counts, the meeple being ready again after it.
		/// </summary>
		public void finishAction(GameObject meeple)
		{
			Meeple m = meeple.GetComponent<Meeple>();
			if (m.isReady || isWaiting)
			{
				// Meeple.finish has shown the count as if this report had ended an action.
				m.setActionCount();
				// What was built there is saved now, not only at the next action.
				databaseManager.saveAll();
				return;
			}
			isWaiting = true;

			GameData gameData = databaseManager.gameData;
			gameData.action_index++;
			if (gameData.action_index < m.playerData.action_count)
			{
				databaseManager.saveAll();
				// Harvest meters count the actions of the day.
				MapManager.i.renderHexList();
				// On the next frame, after the code of the tile that reported the action.
				ManagerBase<UtilManager>.i.wait(0f, ready);
				return;
			}

			gameData.day++;
			gameData.action_index = 0;
			if (gameData.day > gameData.dayMax)
			{
				bool isHighScore = m.playerData.score > databaseManager.userData.scoreHigh;
				if (isHighScore)
				{
					databaseManager.userData.scoreHigh = m.playerData.score;
				}
				databaseManager.saveAll();
				FindObjectOfType<GameEndCanvas>().show(isHighScore);
				return;
			}
			databaseManager.saveAll();
			startDay();
		}

		/// <summary>
		/// Redraws the map for the day, shows the day banner and then lets the meeple move.
		/// </summary>
		void startDay()
		{
			isWaiting = true;
			MapManager.i.renderHexList();
			GameData gameData = databaseManager.gameData;
			FindObjectOfType<DayCanvas>().show(gameData.day, gameData.dayMax, ready);
		}

		/// <summary>
		/// Lets the meeple of the turn take its next action. Tiles light after reporting too, so
		/// the lights are put out first and lit again from the meeple's place.
		/// </summary>
		void ready()
		{
			FindObjectOfType<HexLightupManager>().hide();
			isWaiting = false;
			meepleManager.getMeeple().GetComponent<Meeple>().ready();
		}
	}
}
