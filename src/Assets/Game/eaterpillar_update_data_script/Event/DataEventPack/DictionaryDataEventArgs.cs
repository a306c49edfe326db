/*
 * Event argument wrapping one dictionary word upload record, set once in the constructor.
 */
using UnityEngine;
using PeldaNia.Event;

public class DictionaryDataEventArgs : BaseEventArgs
{
	public DictionaryDataEventArgs(UpdateData.UpDicWordData onDicRes)
    {
		UpDicWordData = onDicRes;
    }
	public UpdateData.UpDicWordData UpDicWordData { get; }
}
