/*
 * Serializable book and level containers; each constructor starts with an empty list so entries
 * can be added without a null check.
 */
using System.Collections.Generic;

namespace TalnoRex
{
    [System.Serializable]
    public class BookData
    {
        public string name;
        public List<LevelData> Levels;

        public BookData()
        {
            Levels = new List<LevelData>();
        }
    }

    [System.Serializable]
    public class LevelData
	{
		public string name;
		public List<UnitData> Units;

        public LevelData()
        {
            Units = new List<UnitData>();
        }
    }
}
