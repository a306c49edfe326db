/*
 * List of version entries, each pairing a name with a version string.
 */
using System.Collections.Generic;

[System.Serializable]
public class VersionData
{
    public List<VersionDataObj> versions;
}

[System.Serializable]
public class VersionDataObj
{
    public string name;
    public string version;
}
