/*
 * Id-keyed list of phonics entries, each an id with a data string, with two lookup methods.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class PhonicsData
{
    public List<DataObj> AllData;

    public DataObj GetData(string pid)
    {
        return AllData.Where(obj => obj.id == pid).SingleOrDefault();
    }
    /// <summary>
    /// Same match as GetData: null when absent, InvalidOperationException when two entries share
    /// the id.
    /// </summary>
    public DataObj GetDataInPC(string id)
    {
        return AllData.Where(obj => obj.id == id).SingleOrDefault();
    }
    [System.Serializable]
    public class DataObj
    {
        public string id;
        public string data;
    }
}
