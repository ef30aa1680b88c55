/*
 * Defines the serializable records that make up a game in progress, which DatabaseManager persists
 * as single objects or lists. Each type has a static clone that builds a new instance from an
 * existing one. UnitData.clone also clones each of its hexes and DeckData.clone copies its lists,
 * so changing a copy's lists leaves the original's lists alone. Every clone reads its argument
 * directly and throws NullReferenceException on null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanlemex
{
    [Serializable]
    public class GameData
    {
        public int turn;
        public bool is_best_score;
        public int gift_coin;
        public int game_over_count;

        public string state;

        public int last_revival_level;

        public static GameData clone(GameData origin)
        {
            return new GameData()
            {
                turn = origin.turn,
                is_best_score = origin.is_best_score,
                gift_coin = origin.gift_coin,
                game_over_count = origin.game_over_count,
                state = origin.state,

            };
        }
    }

    [Serializable]
    public class HelpItemData
    {
        public HelpItemType helpItemType;
        public int use_count;

        public static HelpItemData clone(HelpItemData origin)
        {
            return new HelpItemData()
            {
                helpItemType = origin.helpItemType,
                use_count = origin.use_count,
            };
        }
    }

    [Serializable]
    public class PlayerData
    {
        public int player_id;
        public int team_id;
        public int score;

        public static PlayerData clone(PlayerData origin)
        {
            return new PlayerData()
            {
                player_id = origin.player_id,
                team_id = origin.team_id,
                score = origin.score,
            };
        }
    }

    [Serializable]
    public class LevelData
    {
        public int player_id;
        public NatureType natureType;
        public int level;

        public static LevelData clone(LevelData origin)
        {
            return new LevelData()
            {
                player_id = origin.player_id,
                natureType = origin.natureType,
                level = origin.level,
            };
        }
    }

    [Serializable]
    public class HexAbstractData
    {
        /// <summary>
        /// New hexes start on map 1 unless set otherwise.
        /// </summary>
        public int map_id = 1;
        public int x;
        public int y;
        public HexType hexType;
        public NatureType natureType;
        public string develop_id;
        public int mergePlus = 0; //병합 결과가 얼마나 플러스인지

        /// <summary>
        /// Copies every field, including map_id and mergePlus, so a clone sits at the same x, y
        /// position on the same map.
        /// </summary>
        public static HexAbstractData clone(HexAbstractData origin)
        {
            return new HexAbstractData()
            {
                map_id = origin.map_id,
                x = origin.x,
                y = origin.y,
                hexType = origin.hexType,
                natureType = origin.natureType,
                develop_id = origin.develop_id,
                mergePlus = origin.mergePlus
            };
        }
    }

    [Serializable]
    public class MaterialPlayerData
    {
        public int player_id;
        public string material_master_id;
        public int amount;

        public static MaterialPlayerData clone(MaterialPlayerData origin)
        {
            return new MaterialPlayerData()
            {
                player_id = origin.player_id,
                material_master_id = origin.material_master_id,
                amount = origin.amount,
            };
        }
    }

    [Serializable]
    public class UnitData
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed if the members are reordered.
        /// </summary>
        public enum Status
        {
            OPENED = 0,
            CLOSED = 1,
        }

        /// <summary>
        /// Hexes belonging to this unit; clone gives the copy its own list of cloned hexes, not
        /// shared references.
        /// </summary>
        public List<HexAbstractData> hexList = new List<HexAbstractData>();
        public Status status;
        public string develop_id;
        public int index;
        public bool canMove = true;
        public bool canRotate = true;
        public bool canPut = true;
        public bool isMoving = false;
        public int rotate_count = 0;

        public static UnitData clone(UnitData origin)
        {
            var result = new UnitData();
            result.hexList = new List<HexAbstractData>();
            // Builds a fresh list and clones each hex, so editing a hex in the copy leaves the
            // original unit's hex unchanged.
            foreach (var hexData in origin.hexList)
            {
                result.hexList.Add(HexAbstractData.clone(hexData));
            }

            result.status = origin.status;
            result.develop_id = origin.develop_id;
            result.index = origin.index;

            return result;
        }
    }

    [Serializable]
    public class DeckData
    {
        public List<NatureType> natureTypeList = new List<NatureType>();
        public List<int> countList = new List<int>();

        /// <summary>
        /// Calling clone on an origin whose list is null throws, since ToList is called on each
        /// list.
        /// </summary>
        public static DeckData clone(DeckData origin)
        {
            var result = new DeckData();

            // ToList makes new lists of the enum and int values, so the copy shares no list with
            // the original.
            result.natureTypeList = origin.natureTypeList.ToList();
            result.countList = origin.countList.ToList();

            return result;
        }
    }
}
