/*
 * Declares serializable records kept across games: best score, per-colour max levels, counts and
 * experience; a point total; tutorial flags; and option data. HistoryData groups a turn number
 * with the game data, lists and deck that saveForGame persists, without the user or tutorial
 * records.
 */
using System;
using System.Collections.Generic;

namespace Lanlemex
{
    [Serializable]
    public class PermanentUserData
    {
        public int best_score;
        public int max_level_red;
        public int max_level_green;
        public int max_level_blue;
        public int play_count;
        public int revival_count_free;
        public int exp; //경험치
    }

    [Serializable]
    public class PermanentPointData
    {
        /// <summary>
        /// Stored apart from the rest and written only through saveForPoint.
        /// </summary>
        public int point;
    }

    [Serializable]
    public class PermanentTutorialData
    {
        public bool begginer;
        public bool combo;
    }

    [Serializable]
    public class PermanentUserOptionData
    {
        public string last_version_id;
        public DateTime lastMovieDate;
        public int hasMovieCount;
    }
    
    [Serializable]
    public class HistoryData
    {
        public int turn;
        public GameData gameData;
        public List<PlayerData> playerDataList;
        public List<LevelData> levelDataList;
        public List<HexAbstractData> hexDataList;
        public List<MaterialPlayerData> materialPlayerDataList;
        public List<UnitData> unitDataList;
        public List<HelpItemData> helpItemDataList;
        public DeckData deckData;
    }
}
