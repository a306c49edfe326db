/*
 * Holds paragraphs, each an id with its sentence strings, and finds one by id.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ParagraphData
{
	[System.Serializable]
	public class ParagraphObj
	{
		public string id;
		public List<string> sentences;
	}
	public List<ParagraphObj> paragraphlist;
	public ParagraphObj Paragraph(string pId)
	{
		// Null when no id matches; throws if two paragraphs share the id.
		return paragraphlist.Where(obj => obj.id == pId).SingleOrDefault();
	}
}
