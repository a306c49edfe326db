/*
 * Per-account paster layout: each house id holds pasters, each with a list of Vector2 positions,
 * and FindHouse then FindPaster locate one by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 贴图存档数据结构
/// </summary>

[System.Serializable]
public class PasterData
{
    public string account;
    [System.Serializable]
    public class Paster
    {
        public string id;
        public List<Vector2> pastersPos;
    }
    [System.Serializable]
    public class PasterPos
    {
        public float x;
        public float y;
    }
    [System.Serializable]
    public class HouseData
    {
        public string houseID;
        public List<Paster> pasters;
        /// <summary>
        /// Null on no match and throws on duplicate ids, so FindHouse(h).FindPaster(p) throws
        /// NullReferenceException when the house is missing.
        /// </summary>
        public Paster FindPaster(string pID)
        {
            return pasters.Where(p => p.id == pID).SingleOrDefault();
        }
    }
    
    public List<HouseData> houseDatas;
    public HouseData FindHouse(string pID)
    {
        return houseDatas.Where(p => p.houseID == pID).SingleOrDefault();
    }
}
