/*
 * Keeps Unity AssetBundles in static fields: a book-list bundle, a word bundle, a phonics bundle
 * and one current book bundle that is reused while the requested name stays the same. The review
 * and test loaders cache each book bundle by file name in _allAb and map every word to its bundle
 * in AllAb, which GetAB reads later. InitReviewBook unloads the current book and all cached
 * bundles and clears both maps; LoadAndriodBook calls it before loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using TalnoRex;
using static Constants;
namespace new_Engine
{
	public class AssetbundleManager
	{

		public static AssetBundle BookBundle;
		public static AssetBundle WordBundle;
	    /// <summary>
	    /// Maps a word to the bundle that holds its assets; filled by the review and test loaders
	    /// and read by GetAB.
	    /// </summary>
	    private static Dictionary<string, AssetBundle> AllAb = new Dictionary<string, AssetBundle>();
		public static AssetBundle PBookBundle;
		//用来存储每一册的所有AB包
		private static Dictionary<string,AssetBundle> _allAb=new Dictionary<string, AssetBundle>();
	    public static AssetBundle BookListBundle;
		/// <summary>
		/// Name of the book held in BookBundle; the loaders compare against it so the same book is
		/// not loaded twice.
		/// </summary>
		static string bookName;
		public static string BookName
		{
			get { return bookName; }
			set { bookName = value; }
		}
		public static void Init()
		{
			if (BookListBundle != null)
			{
				// Unload(true) also destroys objects already loaded from the old bundle, so
				// earlier references to them stop working.
				BookListBundle.Unload(true);
			}
			BookListBundle = AssetBundle.LoadFromFile(SavePath + "/book.ab");
			Debug.Log("------------book.ab path: " + SavePath + "/book.ab");
		}
		public static void LoadWordBundle()
		{
			if (WordBundle == null)
			{
				WordBundle = AssetBundle.LoadFromFile(SavePath + "/word.ab");
			}
		}
		public static void LoadBookBundle(string pBookName)
		{

			try
			{
				// A null name becomes empty so that Equals can be called on it.
				if (bookName == null)
				{
					bookName = "";
				}
				// Example: asking for the same name twice keeps the first bundle; a different name
				// unloads the old one and loads the new file.
				if (!bookName.Equals(pBookName) || BookBundle == null)
				{
					if (BookBundle != null)
					{
						BookBundle.Unload(true);
					}
					BookBundle = AssetBundle.LoadFromFile(SavePath + "/" + pBookName + ".ab");
					bookName = pBookName;
				}
				if (BookBundle == null)
				{
					BookBundle = null;
					Debug.Log("null    " + SavePath + "/" + pBookName + ".ab");
				}
				else
				{
					BookBundle.LoadAllAssets();
				}

			}
			catch (Exception e)
			{

				// Errors are logged and not rethrown, so callers must check BookBundle for null.
				Tools.Error(e.ToString());

			}
		}

		/// <summary>
		/// 读取绘本资源
		/// </summary>
		/// <param name="pBookName"></param>
		/// <param name="stopCallBak"></param>
		/// <returns></returns>
		public static IEnumerator LoadWWW2(string pBookName, Action stopCallBak)
		{

			yield return new WaitForSeconds(0.05f);

			if (bookName == null)
			{
				bookName = "";
			}
			if (!bookName.Equals(pBookName) || BookBundle == null)
			{
				if (BookBundle != null)
				{
					BookBundle.Unload(true);
				}
				string path = "file://" + SavePath + "/" + pBookName + ".ab";
				Debug.Log(path);
				// Loads through the WWW cache with version 5 from a file URL, polling every half
				// second until the request is done.
				using (WWW www = WWW.LoadFromCacheOrDownload(path, 5))
				{
					while (!www.isDone)
					{
						yield return new WaitForSeconds(0.5f);
					}
					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.Log("[errer]" + www.error);
						BookBundle = null;
						// stopCallBak runs on this error path and again at the end of a normal
						// load, so the caller hears back both ways.
						stopCallBak();
						yield break;
					}
					BookBundle = www.assetBundle;
				}
				bookName = pBookName;
			}
			if (BookBundle == null)
			{
				BookBundle = null;
				Debug.Log("null    " + SavePath + "/" + pBookName + ".ab");
			}
			Debug.Log("[bookname]" + pBookName);
			stopCallBak();
		}

		public static void LoadAndriodBook(string Abname)
		{
			try
			{
                // Unloads the current book and every cached review bundle and clears both word
                // maps before loading.
                InitReviewBook();
				string bookPath = Abname + ".ab";
				if (bookName == null)
				{
					bookName = "";
				}
				if (!bookName.Equals(Abname) || BookBundle == null)
				{
					if (BookBundle != null)
					{
						BookBundle.Unload(true);
					}
					// Android books are read from AndriodBookPath using the lower-cased file name.
					BookBundle = AssetBundle.LoadFromFile(Path.Combine(AndriodBookPath, bookPath.ToLower()));
					bookName = Abname;

					// InitReviewBook leaves the phonics bundle alone, so it is loaded once and
					// kept across book changes.
					if (TKData.IsPhonics && PBookBundle == null)
					{
						PBookBundle = AssetBundle.LoadFromFile(SavePath + "/masterpdata.ab");
					}
				}
				if (BookBundle == null)
				{
					BookBundle = null;
					Debug.Log("null    " + Path.Combine(AndriodBookPath, bookPath.ToLower()));
				}

			}
			catch (Exception e)
			{
				Tools.Error(e.ToString());
			}
		}
		/// <summary>
		/// 读取Andriod绘本
		/// </summary>
		/// <param name="Abname"></param>
		/// <param name="words"></param>
		public static void LoadAndroidReviewBook(string Abname, List<string> words)
		{
			Debug.Log(Abname);
			string bookPath = Abname + ".ab";

			if (PBookBundle == null)
			{
				PBookBundle = AssetBundle.LoadFromFile(SavePath + "/masterpdata.ab");
			}

			if (!_allAb.ContainsKey(bookPath))
			{
				// Each book file is read into memory and loaded once per name; later calls reuse
				// the cached bundle.
				_allAb.Add(bookPath, AssetBundle.LoadFromMemory(File.ReadAllBytes(Path.Combine(AndriodBookPath, bookPath.ToLower()))));
			}
			var theBook = _allAb[bookPath];

			if (theBook != null)
			{
				// A word that is already mapped is pointed at this book, so for repeated words the
				// most recently loaded book wins.
				foreach (var word in words)
				{
					if (AllAb.ContainsKey(word))
					{
						AllAb[word] = theBook;
					}
					else
					{
						AllAb.Add(word, theBook);
					}
				}
			}
		}
		/// <summary>
		/// 读取测试的A读取
		/// </summary>
		/// <param name="data"></param>
		public static void LoadOLBook(List<OLStudyData> data)
		{

			// Uses the same caching and word mapping as LoadAndroidReviewBook, once for each
			// entry's abName and words.
			foreach (var t in data)
			{
				var bookPath = t.abName + ".ab";

				if (!_allAb.ContainsKey(bookPath))
				{
					_allAb.Add(bookPath, AssetBundle.LoadFromMemory(File.ReadAllBytes(Path.Combine(AndriodBookPath, bookPath.ToLower()))));

				}
				var theBook = _allAb[bookPath];
				foreach (var word in t.word)
				{
					if (AllAb.ContainsKey(word))
					{
						AllAb[word] = theBook;
					}
					else
					{
						AllAb.Add(word, theBook);
					}
				}
			}
		}

		public static void InitReviewBook()
		{
            if (BookBundle != null)
            {
                BookBundle.Unload(true);
            }

            foreach (var keyValuePair in _allAb)
			{
				keyValuePair.Value.Unload(true);
			}
			_allAb.Clear();
			AllAb.Clear();
		}

		public static AssetBundle GetAB(string word)
		{
			if (AllAb.ContainsKey(word))
			{
				return AllAb[word];
			}
			// An unknown word logs an error and returns null.
			Debug.LogError("No AB");
			return null;
		}
	}
}
