/*
 * Holds the game's progress and permanent records in memory and persists them through SaveWrapper,
 * with one stored key per object or list, each built as prefix plus an underscore and a suffix.
 * loadAll replaces every field from storage. saveForGame writes the progress objects together with
 * userData and tutorialData, while point, purchase-feature and purchase-history data are written
 * only by their own save methods. Option data is never kept in a field and goes straight to and
 * from storage. NO_SAVE blocks saveForGame and reset but no other write.
 */
using System.Collections.Generic;
using Lanlemex;
using UnityEngine;

namespace Lanlemex
{
    public class DatabaseManager : ManagerBase<DatabaseManager>
    {
        /// <summary>
        /// Every key starts with this value, e.g. "FAVO_GameData"; changing it leaves data stored
        /// under the old keys unread.
        /// </summary>
        private static string prefix = "FAVO";
        public bool NO_SAVE;

        //영구
        public PermanentUserData userData; //변경시 저장해야 함(점수 등)
        /// <summary>
        /// Not written by saveForGame; call saveForPoint after changing it.
        /// </summary>
        public PermanentPointData pointData;
        public PermanentTutorialData tutorialData;
        /// <summary>
        /// Like purchaseHistoryList, this is saved only through its own method yet restored by
        /// loadAll.
        /// </summary>
        public PermanentPurchaseFeature featureData;
        public List<PermanentPurchaseHistory> purchaseHistoryList = new List<PermanentPurchaseHistory>();

        //게임 진행 관련
        public GameData gameData;
        public List<PlayerData> playerDataList = new List<PlayerData>();
        public List<LevelData> levelDataList = new List<LevelData>();
        public List<HexAbstractData> hexDataList = new List<HexAbstractData>();
        public List<MaterialPlayerData> materialPlayerDataList = new List<MaterialPlayerData>();
        public List<UnitData> unitDataList = new List<UnitData>();
        public List<HelpItemData> helpItemDataList = new List<HelpItemData>();
        public DeckData deckData = new DeckData();

        public void saveForPoint()
        {
            SaveWrapper.setData(prefix + "_PermanentPointData", pointData);
        }

        public void saveForFeature()
        {
            SaveWrapper.setData(prefix + "_PermanentPurchaseFeature", featureData);
        }

        public void saveForPurchaseHistory()
        {
            SaveWrapper.setList(prefix + "_PermanentPurchaseHistory", purchaseHistoryList);
        }

        /// <summary>
        /// The argument only selects the case: a PermanentUserData value makes the userData field
        /// get written under the key saveForGame also uses, and any other type writes nothing.
        /// </summary>
        public void save<T>(T data)
        {
            if (data is PermanentUserData)
            {
                SaveWrapper.setData(prefix + "_PermanentUserData", userData);
            }
        }

        public void option(PermanentUserOptionData optionData)
        {
            SaveWrapper.setData(prefix + "_PermanentUserOptionData", optionData);
        }

        /// <summary>
        /// A null read, as when nothing is stored, yields a fresh default object that is returned
        /// without being saved.
        /// </summary>
        public PermanentUserOptionData option()
        {
            var optionData = SaveWrapper.getData<PermanentUserOptionData>(prefix + "_PermanentUserOptionData");
            if (optionData == null)
            {
                optionData = new PermanentUserOptionData();
            }

            return optionData;
        }

        public void saveForGame()
        {
            if (NO_SAVE)
            {
                return;
            }
            
            SaveWrapper.setData(prefix + "_GameData", gameData);
            SaveWrapper.setData(prefix + "_PermanentUserData", userData);
            SaveWrapper.setData(prefix + "_PermanentTutorialData", tutorialData);
            SaveWrapper.setList(prefix + "_PlayerData", playerDataList);
            SaveWrapper.setList(prefix + "_LevelData", levelDataList);
            SaveWrapper.setList(prefix + "_HexData", hexDataList);
            SaveWrapper.setList(prefix + "_MaterialPlayerData", materialPlayerDataList);
            SaveWrapper.setList(prefix + "_UnitData", unitDataList);
            SaveWrapper.setList(prefix + "_HelpItemData", helpItemDataList);
            SaveWrapper.setData(prefix + "_TutorialData", tutorialData);
            SaveWrapper.setData(prefix + "_DeckData", deckData);
        }

        public void loadAll()
        {
            load(prefix);
        }

        /// <summary>
        /// The parameter hides the static prefix, and loadAll passes that same value. Unlike
        /// option(), no result is checked for null, so each field holds exactly what SaveWrapper
        /// returns.
        /// </summary>
        private void load(string prefix)
        {
            gameData = SaveWrapper.getData<GameData>(prefix + "_GameData");
            userData = SaveWrapper.getData<PermanentUserData>(prefix + "_PermanentUserData");
            pointData = SaveWrapper.getData<PermanentPointData>(prefix + "_PermanentPointData");
            tutorialData = SaveWrapper.getData<PermanentTutorialData>(prefix + "_PermanentTutorialData");
            playerDataList = SaveWrapper.getList<PlayerData>(prefix + "_PlayerData");
            levelDataList = SaveWrapper.getList<LevelData>(prefix + "_LevelData");
            hexDataList = SaveWrapper.getList<HexAbstractData>(prefix + "_HexData");
            materialPlayerDataList = SaveWrapper.getList<MaterialPlayerData>(prefix + "_MaterialPlayerData");
            unitDataList = SaveWrapper.getList<UnitData>(prefix + "_UnitData");
            helpItemDataList = SaveWrapper.getList<HelpItemData>(prefix + "_HelpItemData");
            deckData = SaveWrapper.getData<DeckData>(prefix + "_DeckData");


            featureData = SaveWrapper.getData<PermanentPurchaseFeature>(prefix + "_PermanentPurchaseFeature");
            purchaseHistoryList = SaveWrapper.getList<PermanentPurchaseHistory>(prefix + "_PermanentPurchaseHistory");
        }

        /// <summary>
        /// Deletes only progress keys, so permanent records such as user, point, tutorial, purchase
        /// and option data survive. In-memory fields are not cleared, so a later saveForGame writes
        /// them back unless they are replaced first.
        /// </summary>
        public void reset()
        {
            if (NO_SAVE)
            {
                return;
            }
            
            SaveWrapper.deleteKey(prefix + "_GameData");
            SaveWrapper.deleteKey(prefix + "_PlayerData");
            SaveWrapper.deleteKey(prefix + "_LevelData");
            SaveWrapper.deleteKey(prefix + "_HexData");
            SaveWrapper.deleteKey(prefix + "_MaterialPlayerData");
            SaveWrapper.deleteKey(prefix + "_UnitData");
            SaveWrapper.deleteKey(prefix + "_HelpItemData");
            SaveWrapper.deleteKey(prefix + "_DeckData");
        }
    }
}
