/*
 * Pairs a study entry's id with its score, which starts at zero unless one is given.
 */
namespace TalnoRex
{
	public class StudyItem
	{
        public string id;
        public float score;


        public StudyItem(string _word)
        {
            id = _word;
            score = 0;
        }
        public StudyItem(string _word,float _score)
        {
            id = _word;
            score = _score;
        }
    }
}
