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
        public Paster FindPaster(string pID)
        {
            var temp = pasters.Where(p => p.id == pID).SingleOrDefault();
            return temp;
        }
    }
    
    public List<HouseData> houseDatas;
    public HouseData FindHouse(string pID)
    {
        var temp = houseDatas.Where(p => p.houseID == pID).SingleOrDefault();
        return temp;
    }
}
