/*
 * Builds the data for a hex map. A grid of HexAbstractData cells is made from the map plan and can
 * optionally be carved into a maze. makeHexDetailDataDefaultList runs first: it places one home
 * town per player, types that town's neighbours as resources or plain, and opens those hexes. The
 * private makeHexDetailDataList then places monuments and towns at random among untyped hexes and
 * turns every hex still NONE into PLAIN or NATURE by weight. Cells are changed in place, so the
 * same dataList must pass through each step. The returned detail records are linked to cells by
 * hex_detail_id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Solrelio
{
    public class MapLoggic : MonoBehaviour
    {

        /// <summary>
        /// マップデータの作成
        /// </summary>
        /// <param name="mapPlan"></param>
        public static List<HexAbstractData> makeHexAbstractDataList(Solrelio.PlannerModule.MapPlan mapPlan)
        {
            //結果
            List<HexAbstractData> result = new List<HexAbstractData>();

            //HEXの数
            int size = mapPlan.size;

            //ダータ型に変更する
            List<Vector2> directions = HexLoggic.getDirections(0, size - 1);
            // Each position from HexLoggic.getDirections(0, size - 1) becomes one cell, with its
            // float components truncated to ints. Later steps only fill cells whose hex_type is
            // NONE.
            foreach(Vector2 a in directions)
            {
                HexAbstractData data = new HexAbstractData();
                data.x = (int)a.x;
                data.y = (int)a.y;
                result.Add(data);
            }

            //返す
            return result;
        }

        /// <summary>
        /// 開始位置の作成
        /// </summary>
        /// <param name="player_count">プレイヤー数</param>
        /// <returns></returns>
        public static List<Vector2> makeStartPosition(int player_count)
        {
            //結果
            List<Vector2> result = new List<Vector2>();

            // Start coordinates are fixed per player count: 1 player starts at the origin, 2 at
            // (-2,0) and (2,0), and 3 or 4 are spread over both axes. Any other count returns an
            // empty list, and then no home towns are placed.
            if(player_count == 1)
            {
                result.Add(new Vector2(0, 0));
            }

            if(player_count == 2)
            {
                result.Add(new Vector2(-2, 0));
                result.Add(new Vector2(2, 0));
            }

            if(player_count == 3)
            {
                result.Add(new Vector2(-2, 2));
                result.Add(new Vector2(1, 1));
                result.Add(new Vector2(2, -2));
            }

            if (player_count == 4)
            {
                result.Add(new Vector2(-2, 2));
                result.Add(new Vector2(1, 1));
                result.Add(new Vector2(-1, -1));
                result.Add(new Vector2(2, -2));
            }

            return result;
        }

        /// <summary>
        /// マップデータの作成
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        public static List<HexAbstractData> makeHexDataListMaze(List<HexAbstractData> dataList, Solrelio.PlannerModule.MapPlan mapPlan)
        {
            List<HexDetailData> result = new List<HexDetailData>();

            List<MazeLoggic.Item> mazeList = MazeLoggic.makeItemList(dataList);

            // Only cells whose maze item has type 1 change, to PLAIN with a detail id; every other
            // cell keeps its type. The list passed in is returned, changed in place, and no detail
            // records are produced.
            foreach(HexAbstractData hexData in dataList)
            {
                //迷路を作る
                MazeLoggic.Item mazeData = mazeList.FirstOrDefault(a => (a.x == hexData.x) && (a.y == hexData.y));

                bool is_passage = mazeList.Exists(a => (a.x == hexData.x) && (a.y == hexData.y) && (a.type == 1));
                if (is_passage)
                {
                    hexData.hex_type = HexType.PLAIN;
                    hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);
                }
            }

            return dataList;
        }

        /// <summary>
        /// マップデータの作成
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        public static List<HexDetailData> makeHexDetailDataListMaze(List<HexAbstractData> dataList, Solrelio.PlannerModule.MapPlan mapPlan)
        {
            //結果
            List<HexDetailData> result = new List<HexDetailData>();

            // Home towns are placed before the random pass. That pass only picks hexes still typed
            // NONE, so it cannot overwrite them.
            result = makeHexDetailDataDefaultList(dataList, mapPlan);

            List<MazeLoggic.Item> mazeList = MazeLoggic.makeItemList(dataList);

            result = makeHexDetailDataList(dataList, mapPlan, result);

            return result;
        }

        /// <summary>
        /// 共通部分
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        private static List<HexDetailData> makeHexDetailDataDefaultList(List<HexAbstractData> dataList, Solrelio.PlannerModule.MapPlan mapPlan)
        {
            //結果
            List<HexDetailData> result = new List<HexDetailData>();

            //開始位置計算用
            List<Vector2> start_position_list = makeStartPosition(mapPlan.player_count);

            // Every start position must exist in dataList, because the town lookup uses
            // FirstOrDefault. The neighbour lookup below uses First, which throws
            // InvalidOperationException when a neighbour lies outside the map. With 2 players at
            // (-2,0), the map must contain (-2,0) and every neighbour offset around it.
            foreach (Vector2 start_position in start_position_list)
            {

                int x = (int)start_position.x;
                int y = (int)start_position.y;

                //自分の街
                HexAbstractData hexData = dataList.Where(a => a.x == x && a.y == y).FirstOrDefault();
                hexData.hex_type = HexType.TOWN;
                hexData.open_status = HexOpenStatus.OPEN;
                hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);

                // The home town's detail record shares the cell's hex_detail_id and starts at
                // town_level 0.
                HexTownData town = new HexTownData();
                town.hex_detail_id = hexData.hex_detail_id;
                town.town_level = 0;
                result.Add(town);

                //自分の開始時の資源
                List<Vector2> directions = HexLoggic.getDirections().Shuffle<Vector2>();

                // Indices 0 to 2 of the reordered neighbours become NATURE hexes of FACTORY,
                // FACTORY and WATER, in that order, and every later index becomes PLAIN.
                // Neighbours are overwritten whatever type they already had.
                NatureType[] nature_types = { NatureType.FACTORY, NatureType.FACTORY, NatureType.WATER };

                for (int i = 0; i < directions.Count; i++)
                {
                    Vector2 target = directions[i];
                    HexAbstractData hexDataTOWN = dataList.Where(a => a.x == ((int)target.x + x) && a.y == ((int)target.y + y)).First();

                    if (i < nature_types.Length)
                    {
                        hexDataTOWN.hex_type = HexType.NATURE;
                        hexDataTOWN.hex_detail_id = HexLoggic.makeHexDetailId(hexDataTOWN);

                        HexNatureData nature = new HexNatureData();
                        nature.hex_detail_id = hexDataTOWN.hex_detail_id;
                        nature.nature_type = nature_types[i];
                        nature.develop_id = makeDevelopIdDefault(nature.nature_type);
                        // last_harvested_day is set to -99, as for every nature record this file
                        // creates.
                        nature.last_harvested_day = -99;
                        result.Add(nature);
                    }
                    else
                    {
                        hexDataTOWN.hex_type = HexType.PLAIN;
                        hexDataTOWN.hex_detail_id = HexLoggic.makeHexDetailId(hexDataTOWN);
                    }
                }
                
                //初期オープン状態
                List<Vector2> open_list = HexLoggic.getDirections();
                // The town was opened above; this loop also opens each of its neighbours.
                // FirstOrDefault here relies on the same neighbours having been found by First
                // above.
                foreach (Vector2 dir in open_list)
                {
                    HexAbstractData hexDataPLAIN = dataList.Where(a => a.x == ((int)dir.x + x) && a.y == ((int)dir.y + y)).FirstOrDefault();
                    hexDataPLAIN.open_status = HexOpenStatus.OPEN;
                }
            }

            return result;
        }

        /// <summary>
        /// マップデータの作成
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        public static List<HexDetailData> makeHexDetailDataList(List<HexAbstractData> dataList, Solrelio.PlannerModule.MapPlan mapPlan)
        {
            //結果
            List<HexDetailData> result = new List<HexDetailData>();

            // The order matches the maze variant: home towns first, then the random pass over the
            // remaining NONE cells.
            result = makeHexDetailDataDefaultList(dataList, mapPlan);
            result = makeHexDetailDataList(dataList, mapPlan, result);

            return result;
        }

        /// <summary>
        /// マップデータの作成
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        private static List<HexDetailData> makeHexDetailDataList(List<HexAbstractData> dataList, Solrelio.PlannerModule.MapPlan mapPlan, List<HexDetailData> result)
        {
            //モニュメントのポップ
            bool makeMonument = true;
            // makeMonument is a local constant true, so this block always runs, and the MONUMENT
            // key must exist in hexTypeWeights or First throws. The target count is the MONUMENT
            // share of the total weight times (size*2-1)^2, truncated. For size 4 the area is 49,
            // and a weight of 5 out of 100 gives 49 * 0.05 = 2.45, so 2 monuments.
            if(makeMonument)
            {
                //モニュメント密度
                float occupyRate = (float)mapPlan.hexTypeWeights
                                                .Where(a => a.Key == HexType.MONUMENT)
                                                .First().Value / mapPlan.hexTypeWeights.Sum(a => a.Value);

                //面積
                int square = (int)Mathf.Pow((float)(mapPlan.size * 2 - 1), 2);

                //密度による設置個数 立方メートル = (面積 * 密度)
                int count = (int)(square * occupyRate);

                // Candidates are taken once, before the loop, so a hex already made a monument can
                // be drawn again; the distance check then rejects it because it matches itself.
                // The list needs at least one NONE cell, since Random.Range(0, 0) returns 0 and
                // indexing an empty list throws.
                List<HexAbstractData> rateList = dataList.Where(a => a.hex_type == HexType.NONE).ToList();

                int tmp_count = 0;
                int distance = 2;
                // At most 100 draws are made, so fewer than count monuments may be placed. The
                // count check runs after a placement, so one monument is still placed when count
                // is 0.
                for (int i = 0; i < 100; i++)
                {
                    //モニュメント設置用
                    HexAbstractData hexData = rateList[Random.Range(0, rateList.Count)];

                    // A draw is rejected when an existing monument lies strictly inside a square
                    // window, |dx| < 2 and |dy| < 2. A monument at (1,1) blocks a draw at (0,0),
                    // but one at (2,0) does not.
                    bool filter_distance =
                        dataList.Exists(a =>
                            (a.hex_type == HexType.MONUMENT) &&
                            ((hexData.x - distance) < a.x && (hexData.x + distance) > a.x) &&
                            ((hexData.y - distance) < a.y && (hexData.y + distance) > a.y)
                        );

                    if (filter_distance)
                    {
                        continue;
                    }

                    hexData.hex_type = HexType.MONUMENT;
                    hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);

                    HexMonumentData monument = new HexMonumentData();
                    monument.hex_detail_id = hexData.hex_detail_id;
                    monument.monument_id = "TEST";
                    result.Add(monument);

                    tmp_count++;
                    if(tmp_count >= count)
                    {
                        break;
                    }
                }
            }

            //街のポップ
            bool makeTown = true;
            if (makeTown)
            {
                //街密度
                float occupyRate = (float)mapPlan.hexTypeWeights
                                                .Where(a => a.Key == HexType.TOWN)
                                                .First().Value / mapPlan.hexTypeWeights.Sum(a => a.Value);

                //面積
                int square = (int)Mathf.Pow((float)(mapPlan.size * 2 - 1), 2);

                //密度による設置個数 立方メートル = (面積 * 密度)
                int count = (int)(square * occupyRate);

                List<HexTownData> townList = new List<HexTownData>();
                // This list is rebuilt after the monuments, so monuments are excluded. Home towns
                // placed earlier already count in the distance check. The draw and count scheme is
                // the same as for monuments, with distance 3, so any town within |dx| < 3 and |dy|
                // < 3 blocks a draw.
                List<HexAbstractData> rateList = dataList.Where(a => a.hex_type == HexType.NONE).ToList();

                int tmp_count = 0;
                int distance = 3;
                for (int i = 0; i < 100; i++)
                {
                    //街設置用
                    HexAbstractData hexData = rateList[Random.Range(0, rateList.Count)];

                    bool filter_distance =
                        dataList.Exists(a =>
                            (a.hex_type == HexType.TOWN) &&
                            ((hexData.x - distance) < a.x && (hexData.x + distance) > a.x) &&
                            ((hexData.y - distance) < a.y && (hexData.y + distance) > a.y)
                        );

                    if (filter_distance)
                    {
                        continue;
                    }

                    hexData.hex_type = HexType.TOWN;
                    hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);

                    HexTownData town = new HexTownData();
                    town.town_type = TownType.NONE;
                    town.town_level = 0;
                    town.hex_detail_id = hexData.hex_detail_id;
                    result.Add(town);
                    townList.Add(town);

                    tmp_count++;
                    if (tmp_count >= count)
                    {
                        break;
                    }
                }
            }

            //海と森のポップ
            bool makeSea = false;
            // makeSea is a local constant false, so this block does not run. When enabled, it
            // turns each NONE cell among the positions from getDirections(size - 1, size - 1) into
            // a WATER nature hex with its record.
            if(makeSea)
            {
                int size = mapPlan.size - 1;
                List<Vector2> directions = HexLoggic.getDirections(size, size);
                foreach (Vector2 dir in directions)
                {
                    HexAbstractData hexData = dataList.Where(a => a.x == (int)dir.x && a.y == (int)dir.y ).FirstOrDefault();

                    if(hexData.hex_type != HexType.NONE)
                    {
                        continue;
                    }

                    hexData.hex_type = HexType.NATURE;
                    hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);

                    HexNatureData nature = new HexNatureData();
                    nature.hex_detail_id = hexData.hex_detail_id;
                    nature.nature_type = NatureType.WATER;
                    nature.develop_id = makeDevelopIdDefault(nature.nature_type);
                    nature.last_harvested_day = -99;
                    result.Add(nature);
                }
            }

            //海と森のポップ
            bool makeSeaHex = false;
            if (makeSeaHex)
            {
                int size = mapPlan.size;
                // This block is also off by its flag. Because of the break, the loop body runs
                // once, for i = size, and it sets NONE cells to SEA without a detail id or detail
                // record.
                for (int i = size; i > size - 1; i--)
                {
                    List<Vector2> directions = HexLoggic.getDirections(i, i);
                    foreach (Vector2 dir in directions)
                    {
                        HexAbstractData hexData = dataList.Where(a => a.x == (int)dir.x && a.y == (int)dir.y).FirstOrDefault();

                        if (hexData.hex_type != HexType.NONE)
                        {
                            continue;
                        }

                        hexData.hex_type = HexType.SEA;
                    }
                    break;
                }
            }

            //残り
            foreach (HexAbstractData hexData in dataList)
            {
                if(hexData.hex_type == HexType.NONE)
                {
                    // Every cell still NONE is split by weight. A draw in [0, total) below the
                    // PLAIN weight gives PLAIN, and anything else gives NATURE, so the MONUMENT
                    // and TOWN weights also fall to NATURE here. With PLAIN 60 of a total of 100,
                    // draws 0 to 59 give PLAIN.
                    int max = mapPlan.hexTypeWeights.Sum(a => a.Value);
                    int random = Random.Range(0, max);
                    if (random < mapPlan.hexTypeWeights[HexType.PLAIN])
                    {
                        hexData.hex_type = HexType.PLAIN;
                        hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);
                    }
                    else
                    {
                        hexData.hex_type = HexType.NATURE;
                        hexData.hex_detail_id = HexLoggic.makeHexDetailId(hexData);

                        HexNatureData nature = new HexNatureData();
                        nature.hex_detail_id = hexData.hex_detail_id;
                        nature.nature_type = makeRandomNatureType(mapPlan);
                        nature.develop_id = makeDevelopIdDefault(nature.nature_type);
                        nature.last_harvested_day = -99;
                        result.Add(nature);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 初期開発IDの作成
        /// </summary>
        /// <param name="natureType"></param>
        /// <returns></returns>
        private static string makeDevelopIdDefault(NatureType natureType)
        {
            // The default develop id comes from the first develop master for this nature type that
            // is creatable at town level 0. With no such master, the id is an empty string.
            DevelopMaster developMaster =
                SolrelioMasterManager.developMasterList
                .Where(a => a.nature_type == natureType && a.creatable_town_level == 0)
                .FirstOrDefault();

            if(developMaster != null)
            {
                return developMaster.develop_id;
            }

            return string.Empty;
        }

        /// <summary>
        /// 自然の種類を取得
        /// </summary>
        /// <param name="mapPlan"></param>
        /// <returns></returns>
        private static NatureType makeRandomNatureType(Solrelio.PlannerModule.MapPlan mapPlan)
        {
            // A weighted pick over natureTypeWeights, by running sum in enumeration order. With
            // WATER 2 then FACTORY 3, the total is 5: draws 0 and 1 give WATER, and 2 to 4 give
            // FACTORY. If the total is 0, Random.Range(0, 0) returns 0, no running sum exceeds it,
            // and WATER is returned.
            int max = mapPlan.natureTypeWeights.Sum(a => a.Value);
            int random = Random.Range(0, max);

            int tmp = 0;
            foreach(KeyValuePair<NatureType, int> a in mapPlan.natureTypeWeights)
            {
                tmp = tmp + a.Value;
                if(random < tmp)
                {
                    return a.Key;
                }
            }

            return NatureType.WATER;
        }

    }
}
