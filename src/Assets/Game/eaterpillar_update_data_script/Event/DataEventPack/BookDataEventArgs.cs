/*
 * Event argument carrying one book word-or-sentence upload record, fixed at construction and
 * read-only afterwards.
 */
using UnityEngine;
using PeldaNia.Event;

public class BookDataEventArgs : BaseEventArgs
{
	public BookDataEventArgs(UpdateData.UpBookWordOrSentenceData onVersionRes)
    {
		UpBookWordOrSentenceData = onVersionRes;
    }
	public UpdateData.UpBookWordOrSentenceData UpBookWordOrSentenceData { get; }
}
