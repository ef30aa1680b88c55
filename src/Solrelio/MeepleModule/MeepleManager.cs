/*
 * Builds one Meeple GameObject per stored player record and returns the one whose turn it is.
 * Awake finds the database manager. init fills meepleList in playerDataList order, first creating
 * and saving a single default player when none exist. getMeeple indexes that list by the game's
 * turn_index, so init must run before getMeeple and list order must match turn order.
 */
namespace Solrelio.MeepleModule
{
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;

	public class MeepleManager : MonoBehaviour
	{

		public List<Meeple> meepleList = new List<Meeple>();
		private SolrelioDatabaseManager databaseManager;


		void Awake()
		{
			databaseManager = Object.FindObjectOfType<SolrelioDatabaseManager>();
		}


		/// <summary>
		/// Needs Awake to have found the database manager first; each call appends to meepleList
		/// again.
		/// </summary>
		public void init()
		{
			if (databaseManager.playerDataList.Count == 0)
			{
				remakeMeeples();
			}

			foreach (var playerData in databaseManager.playerDataList)
			{
				GameObject meepleObject = createMeepleObject(playerData);
				meepleList.Add(meepleObject.GetComponent<Meeple>());
			}
		}


		public GameObject getMeeple()
		{
			GameData game_data = databaseManager.gameData;
			return meepleList[game_data.turn_index].gameObject;
		}

		private void remakeMeeples()
		{

			// With playerCount 1 the loop runs once: player_id, team_id and order_index are all 1,
			// and the position comes from vecList[0], truncated to int.
			int playerCount = 1;
			var vecList = MapLoggic.makeStartPosition(playerCount);
			for (int i = 1; i <= playerCount; i++)
			{
				var playerData = new PlayerData();
				playerData.player_id = i;
				playerData.team_id = i;
				playerData.x = (int)vecList[i - 1].x;
				playerData.y = (int)vecList[i - 1].y;
				playerData.action_count = 5;
				playerData.order_index = i;
				databaseManager.playerDataList.Add(playerData);

				var playerVisualData = new PlayerVisualData();
				playerVisualData.player_id = i;
				playerVisualData.color_number = i;
				playerVisualData.meeple_number = i;
				databaseManager.playerVisualDataList.Add(playerVisualData);

				var playerLastGetMaterial = new PlayerLastGetMaterial();
				playerLastGetMaterial.player_id = i;
				databaseManager.playerLastGetMaterialList.Add(playerLastGetMaterial);

			}

			databaseManager.saveAll();
		}

		private GameObject createMeepleObject(PlayerData playerData)
		{
			GameObject meepleObject = new GameObject("MEEPLE_" + playerData.player_id);
			var meeple = meepleObject.AddComponent<Meeple>();
			meeple.init(playerData);

			var playerVisual = databaseManager.playerVisualDataList.Where(a => a.player_id == playerData.player_id).FirstOrDefault();
			// Clones the BalloonCanvas template found under Canvases, activates the copy and
			// parents it to the meeple while keeping its local layout.
			var balloon = GameObject.Instantiate<GameObject>(GameObject.Find("Canvases").transform.Find("BalloonCanvas").gameObject);
			balloon.SetActive(true);
			balloon.transform.SetParent(meeple.transform,false);


			var renderer = meepleObject.AddComponent<MeepleRenderer>();
			renderer.init(playerVisual.meeple_number, playerVisual.color_number);
			return meepleObject;

		}

	}
}
