/*
 * Loads road data once at Start and serves roads by id from two lookup tables, one for district
 * roads and one for map roads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using SelbeRix.Config;
using SelbeRix.MetaGame;
using SelbeRix;
using SelbeRix.BI;
using UnityEngine.Networking;

   
    /// <summary>
    /// 道路管理器
    /// </summary>
    public class RoadManager:MonoBehaviour
    {

        public enum RoadType
        {
            DistrictRoad,
            MapRoad
        }

        //当前社区道路数据
        private RoadManifest roadManifest;
        //路线数据
        private Dictionary<int, MapRoad> districtRoadDic = new Dictionary<int, MapRoad>();
        private Dictionary<int, MapRoad> mapRoadDic = new Dictionary<int, MapRoad>();

        private void Start()
        {
            StartCoroutine(Init());
        }

        /// <summary>
        /// StartCoroutine runs this up to the first yield at once, so the manifest loads during
        /// Start, but the dictionaries fill a frame later; until then GetRoad returns null. A
        /// repeated roadId makes Dictionary.Add throw, which ends the coroutine with the later
        /// roads unindexed.
        /// </summary>
        IEnumerator Init()
        {
            roadManifest = MapUtility.DeserializeRoadData();
            yield return null;

            foreach (MapRoad item in roadManifest.districtRoads)
            {
                districtRoadDic.Add(item.roadId, item);
            }

            foreach (MapRoad item in roadManifest.mapRoads)
            {
                mapRoadDic.Add(item.roadId, item);
            }
        }

        /// <summary>
        /// 通过ID获取对应数据
        /// </summary>
        public MapRoad GetRoad(int id, RoadType type)
        {
            // Returns null for an id missing from the chosen table or for an unlisted RoadType.
            switch (type)
            {
                case RoadType.DistrictRoad:
                    MapRoad oneMr;
                    if (districtRoadDic.TryGetValue(id, out oneMr))
                    {
                        return oneMr;
                    }

                    break;
                case RoadType.MapRoad:
                    if (mapRoadDic.TryGetValue(id, out oneMr))
                    {
                        return oneMr;
                    }
                    break;
            }

            return null;
        }
    }
