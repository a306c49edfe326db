using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class PhonicsData
{
    public List<DataObj> AllData;

    public DataObj GetData(string pid)
    {
        DataObj temp = AllData.Where(obj => obj.id == pid).SingleOrDefault();
        return temp;
    }
    public DataObj GetDataInPC(string id)
    {
        DataObj temp = AllData.Where(obj => obj.id == id).SingleOrDefault();
        return temp;
    }
    [System.Serializable]
    public class DataObj
    {
        public string id;
        public string data;
    }
}
