/*
 * Static helpers for a Unity learning app. Coroutines post device, logout and token requests
 * through WWW and store the results in shared static state (Data.LoginID, the warrant id).
 * LoadAndUnzip keeps an offline evaluation package in step with a server version file, and
 * UnzipFile unpacks it. Loaders pick sprites, audio and video from asset bundles or Resources
 * according to TKData mode and the book id. The rest are chart fillers, shuffles, timestamp and
 * string helpers, head-portrait file I/O and local IP lookup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using CP.ProChart;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using LitJson;
using static CoreEngine;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using System.Text;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using FenraRa;
using System.Security.Cryptography;
using TalnoRex;
using UnityEngine.EventSystems;
using new_Engine;

public class Tools
{
	public static string loadedFilename;
	/// <summary>
	/// Set to true by FAKE_Login. Nothing in this class sets it back to false.
	/// </summary>
	public static bool isFakeLogin = false;

	/// <summary>
	/// 初始化相关数据
	/// </summary>

	public static void Init()
	{
	}

	/// <summary>
	/// 上传Device_id
	/// </summary>
	/// <returns></returns>
	public static IEnumerator SaveDevice_id()
	{
		// Needs Data.loginData to be filled first, because the account is read from it.
		WWWForm form = new WWWForm();
		string nowTs = GetTimeStamp();
		form.AddField("account", Data.loginData.data.account);
		form.AddField("nowTs", nowTs);
		form.AddField("uuid", Singleton<AiEngineManager>.Instance.GetDevice_id());
		WWW postData = new WWW(Constants.SaveDevice_idUrl, form);

		yield return postData;
		// On any failure, whether a network error or a non-200 code, LoginID becomes "-1". Logout
		// later posts LoginID unchanged.
		if (postData.error != null)
		{
			Debug.Log(postData.error);
			Data.LoginID = "-1";
		}
		else
		{
			Debug.Log(postData.text);
			JsonData resultObj = JsonMapper.ToObject(postData.text);
			if (int.Parse(resultObj["code"].ToString()) == 200)
			{
				// On success LoginID holds the server's record id, which Logout sends back as
				// "id".
				Data.LoginID = resultObj["data"]["id"].ToString();
				Debug.Log("设备标识符上传成功:" + Data.LoginID);
			}
			else
			{
				Data.LoginID = "-1";
				Debug.Log("上传失败");
			}
		}
	}

	/// <summary>
	/// 退出登录
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Logout(Action action = null)
	{
		// Sends whatever LoginID currently holds, including "-1" after a failed upload.
		WWWForm form = new WWWForm();
		string nowTs = GetTimeStamp();
		form.AddField("id", Data.LoginID);
		form.AddField("nowTs", nowTs);
		WWW postData = new WWW(Constants.LogoutUrl, form);

		yield return postData;
		if (postData.error != null)
		{
			Debug.Log(postData.error);
		}
		else
		{
			Debug.Log(postData.text);
			JsonData resultObj = JsonMapper.ToObject(postData.text);
			if (int.Parse(resultObj["code"].ToString()) == 200)
			{
				Debug.Log("退出成功");
			}
			else
			{
				Debug.Log("退出失败");
			}
		}
		// The callback runs after the request whether it succeeded or failed, so callers can
		// continue the logout flow in either case.
		action?.Invoke();
	}

	/// <summary>
	/// 加载AI离线包
	/// </summary>
	/// <returns></returns>
	public static IEnumerator LoadAndUnzip(Action action = null)
	{
		// The whole check is skipped when the AI engine is in use. The callback at the end still
		// runs.
		if (Constants.isAiEngine == false)
		{
			CoreEngine.Get.GetWarrantId();
			//先声离线包版本判断
			//看路径下Version文件是否存在
			FileInfo fileInfo = new FileInfo(Constants.path_SSound_eval + "/SSound_Version.json");
			//看路径下离线包是否存在
			if (!Directory.Exists(Constants.path_SSound_eval))
			{
				Debug.Log("创建先声离线包文件夹");
				Directory.CreateDirectory(Constants.path_SSound_eval);
			}
			// When the local version file is missing, the server copy is saved. If that download
			// fails, nothing is written and the method goes on to the package check below.
			if (!fileInfo.Exists)
			{
				//如果Version文件不存在：下载Version文件
				WWW w = new WWW(Constants.Url_SSound_Version);
				yield return w;
				if (w.error != null)
				{
					Debug.Log(w.error);
				}
				else
				{
					using (var fs = fileInfo.Create())
					{
						fs.Write(w.bytes, 0, w.bytes.Length);
						fs.Flush();
						fs.Close();
						fs.Dispose();
					}
				}
			}
			else
			{
				//如果Version文件存在：获取服务器上Version文件 与 路径上的对比
				WWW w = new WWW(Constants.Url_SSound_Version);
				yield return w;
				if (w.error == null)
				{
					//获取本地文件夹上的 Version文件
					WWW localVersion_WWW = new WWW("file://" + Constants.path_SSound_eval + "/SSound_Version.json");
					yield return localVersion_WWW;
					// Both versions are compared as whole text. Any difference overwrites the
					// local file and deletes the unpacked "eval" folder, which makes the download
					// step below fetch the package again.
					if (!w.text.Equals(localVersion_WWW.text))
					{
						//对比不同，替换。
						fileInfo.Delete();
						using (var fs = fileInfo.Create())
						{
							fs.Write(w.bytes, 0, w.bytes.Length);
							fs.Flush();
							fs.Close();
							fs.Dispose();
						}
						Debug.Log("需要更新先声离线包！");

						if (Directory.Exists(Constants.path_SSound_eval + "/eval"))
						{
							//删除离线包！
							Directory.Delete(Constants.path_SSound_eval + "/eval", true);
						}
					}
				}
				else
				{
					// If the server version cannot be fetched, the local version and package are
					// kept as they are.
					Debug.Log(w.error);
				}
			}
			//发现包不存在，重新下载
			if (!Directory.Exists(Constants.path_SSound_eval + "/eval"))
			{
				Debug.Log("正在下载先声离线包");
				WWW zip = new WWW(Constants.Url_SSound_zip);
				yield return zip;
				if (zip.error != null)
				{
					Debug.Log(zip.error);
				}
				else
				{
					byte[] resultBytes = zip.bytes;
					Debug.Log("离线包下载完毕");
					// The archive is written to disk first, because UnzipFile reads it back from
					// the file path.
					File.WriteAllBytes(Constants.path_SSound_eval + "/SSound.zip", resultBytes);    //保存zip文件

					//解压，自动删除压缩包
					if (!UnzipFile(Constants.path_SSound_eval + "/SSound.zip", Constants.path_SSound_eval))
					{
						Debug.Log("先声离线包解压失败");
						// A failed extraction can leave some entries already written. The partial
						// "eval" folder is removed so the next run downloads the package again.
						if (Directory.Exists(Constants.path_SSound_eval + "/eval"))
						{
							Directory.Delete(Constants.path_SSound_eval + "/eval", true);
						}
					}
					// The archive is deleted after both successful and failed extraction.
					FileInfo zip_ = new FileInfo(Constants.path_SSound_eval + "/SSound.zip");
					zip_.Delete();
				}
			}
			Debug.Log("先声离线包检测完毕！");
		}
		action?.Invoke();
	}

    /// <summary>
    /// 解压文件，如果压缩包存在密码，请输入加压密码，如果密码为空请输入null
    /// </summary>
    /// <param name="_filePathName"></param>
    /// <param name="_outputPath"></param>
    /// <param name="_password"></param>
    /// <returns></returns>
    private static bool UnzipFile(string _filePathName, string _outputPath, string _password = null)
	{
		// Returns false for a null or empty path instead of throwing. Open or read errors are
		// caught and logged, and also give false.
		if (string.IsNullOrEmpty(_filePathName) || string.IsNullOrEmpty(_outputPath))
		{
			return false;
		}
		try
		{
			return UnzipFile(File.OpenRead(_filePathName), _outputPath, _password);
		}
		catch (Exception e)
		{
			Debug.LogError("[ZipUtility.UnzipFile]: " + e);
			return false;
		}
	}

	/// <summary>
	/// 解压文件，如果压缩包存在密码，请输入加压密码，如果密码为空请输入null
	/// </summary>
	/// <param name="_inputStream"></param>
	/// <param name="_outputPath"></param>
	/// <param name="_password"></param>
	/// <returns></returns>
	private static bool UnzipFile(Stream _inputStream, string _outputPath, string _password = null)
	{
		// Extracts every entry under _outputPath and returns true only when all entries were
		// written. It stops at the first failure, leaving earlier entries on disk.
		if (null == _inputStream || string.IsNullOrEmpty(_outputPath))
		{
			return false;
		}
		if (!Directory.Exists(_outputPath))
		{
			Directory.CreateDirectory(_outputPath);
		}
		ZipEntry theEntry = null;
		string outputRoot = Path.GetFullPath(_outputPath);
		// Ending the root with a separator keeps a sibling folder from passing the prefix check.
		// For example, "/data/out" would otherwise also match "/data/outside/x".
		if (!outputRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
		{
			outputRoot += Path.DirectorySeparatorChar;
		}
		using (var zipStream = new ZipInputStream(_inputStream))
		{
			// The password is applied only when one is given, so null and "" both mean an
			// unencrypted archive.
			if (!string.IsNullOrEmpty(_password))
			{
				zipStream.Password = _password;
			}
			while ((theEntry = zipStream.GetNextEntry()) != null)
			{
				if (!string.IsNullOrEmpty(theEntry.Name))
				{
					string savepath = Path.GetFullPath(Path.Combine(_outputPath, theEntry.Name));
					// Entry names are resolved to full paths, so names using ".." that point
					// outside the output root are rejected and the whole extraction returns false.
					if (!savepath.StartsWith(outputRoot, StringComparison.Ordinal))
					{
						Debug.LogError("[ZipUtility.UnzipFile]: entry outside output folder: " + theEntry.Name);
						return false;
					}
					if (theEntry.IsDirectory)
					{
						Directory.CreateDirectory(savepath);
					}
					else
					{
						try
						{
							using (FileStream streamWriter = File.Create(savepath))
							{
								// Copies the current entry in 1024-byte chunks until Read returns
								// 0, which marks the end of that entry's data.
								byte[] data = new byte[1024];
								while (true)
								{
									int size = zipStream.Read(data, 0, data.Length);
									if (size > 0)
									{
										streamWriter.Write(data, 0, size);
									}
									else
									{
										break;
									}
								}
							}
						}
						catch (Exception ex)
						{
							Debug.LogError("[ZipUtility.UnzipFile]: " + ex);
							return false;
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 获取先声Token
	/// </summary>
	/// <returns></returns>
	public static IEnumerator GetWarrantId()
	{
		WWWForm form = new WWWForm();
		string timestamp = GetTimeStamp();
		string ip = GetIP(ADDRESSFAM.IPv4);
		// The user id is made of the account and the username joined by "_". For example, account
		// "a1" and username "bob" give "a1_bob".
		string userId = Data.loginData.data.account + "_" + Data.loginData.data.username;
		form.AddField("appid", SSoundEngine.appKey);
		form.AddField("timestamp", timestamp);
		form.AddField("user_id", userId);
		form.AddField("user_client_ip", ip);
		// The signed string lists the secret, then app id, timestamp, client IP and user id as
		// key=value pairs joined by "&". It is hashed to lowercase hex by UserMd5 and must use the
		// same values that are sent in the form fields.
		form.AddField("request_sign", UserMd5(
			"app_secret=" + SSoundEngine.secretKey + "&appid=" + SSoundEngine.appKey + "&timestamp=" + timestamp + "&user_client_ip=" + ip + "&user_id=" + userId
		));
		form.AddField("warrant_available", 10800);
		WWW postData = new WWW("https://api.cloud.ssapi.cn/auth/authorize", form);
		yield return postData;
		if (postData.error != null)
		{
			Debug.Log(postData.error);
		}
		else
		{
			Debug.Log(postData.text);
			JsonData resultObj = JsonMapper.ToObject(postData.text);
			// This service reports success with code 0, not the 200 used by the login endpoints.
			// Any other code clears the warrant id. A network error leaves the current value
			// unchanged.
			if (int.Parse(resultObj["code"].ToString()) == 0)
			{
				Chivox.warrantId = resultObj["data"]["warrant_id"].ToString();
			}
			else
			{
				Chivox.warrantId = "";
			}
		}
	}

	public static void Error(string pErrorMessage)
	{
		CoreEngine.Get.Error(pErrorMessage);
	}

	/// <summary>
	/// 使用假登录
	/// </summary>
	public static void FAKE_Login()
	{
		// Builds a minimal login state with only the account set, so code that reads
		// Data.loginData.data.account works without a server login.
		isFakeLogin = true;
		Init();
		Data.Init();
		Data.loginData = new LoginData();
		Data.loginData.data = new LoginData.DataObj();
		Data.loginData.data.account = "15512312312";
	}

	/// <summary>
	/// 生成假RP数据
	/// </summary>
	public static void FAKE_NewGameData()
	{
		// Depends on the fake login, because Data.Init and loginData must exist before the course
		// and book are loaded.
		FAKE_Login();
		Data.LoadCourse("SCHOOL");
		Data.LoadBookData(Data.courseObj.courseid, Data.courseObj.chosenbook, 0);
	}

	/// <summary>
	/// 切换课本
	/// </summary>
	/// <param name="pVersion"></param>
	public static void ChangeVersion(string pVersion)
	{
		// The course object is refreshed before the chosen book is changed, and the result is
		// saved straight away.
		Data.RefreshCourseObj();
		Data.courseObj.chosenbook = pVersion;
		Data.SaveStudentData();
	}

	public static void SelectBook(int pIndex)
	{
	}

	public static void SelectBook(string bookid)
	{
		// The book key is built as "SCHOOL_<id>_0". For example, bookid "3" loads "SCHOOL_3_0"
		// before the Prepare scene opens.
		Data.LoadBookData("SCHOOL_" + bookid + "_0");
        SceneManager.LoadScene("Prepare");
	}

	public static void SelectLetter(string letterID)
	{
		// Uses the same key pattern as SelectBook, but opens the DictionaryMap scene.
		Data.LoadBookData("SCHOOL_" + letterID + "_0");
		SceneManager.LoadScene("DictionaryMap");
	}

	/// <summary>
	/// 假评测
	/// </summary>
	public static void FAKE_OffLineResults(string pSentText, AiEngine.RecordType pRecordType)
	{
		// Fills the shared result fields with random scores so screens can run without a real
		// evaluation. The integer Range overload excludes its maximum, so the grade here is 60 to
		// 99 and unit scores are 10 to 99.
		if (pRecordType == AiEngine.RecordType.WORD)
		{
			Chivox.WordGrade = (int)UnityEngine.Random.Range(60, 100);
			List<string> charList = new List<string>();
			List<int> scoreList = new List<int>();
			charList.Add("p");
			var score = (int)UnityEngine.Random.Range(10, 100);
			scoreList.Add(score);
			charList.Add("b");
			score = (int)UnityEngine.Random.Range(10, 100);
			scoreList.Add(score);
			charList.Add("r");
			score = (int)UnityEngine.Random.Range(10, 100);
			scoreList.Add(score);
			charList.Add("m");
			score = (int)UnityEngine.Random.Range(10, 100);
			scoreList.Add(score);

			Chivox.Charalist.Clear();
			// The four scores generated above are attached to four fixed sound units.
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("k", scoreList[0]));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("g", scoreList[1]));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("ng", scoreList[2]));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("ia", scoreList[3]));
		}
		else if (pRecordType == AiEngine.RecordType.SENTENCE)
		{
			Chivox.Accuracy = (int)UnityEngine.Random.Range(10, 100);
			Chivox.FluencyOverall = (int)UnityEngine.Random.Range(10, 100);
			Chivox.Integrity = (int)UnityEngine.Random.Range(10, 100);
			Chivox.WordGrade = (int)UnityEngine.Random.Range(10, 100);

			Chivox.Charalist.Clear();
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("Testing ", (int)UnityEngine.Random.Range(10, 100)));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("a ", (int)UnityEngine.Random.Range(10, 100)));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("sentence ", (int)UnityEngine.Random.Range(10, 100)));
			Chivox.Charalist.Add(new WordBankData.WordBankObj.CharaObj("here.", (int)UnityEngine.Random.Range(10, 100)));
		}
		else if (pRecordType == AiEngine.RecordType.PARAGRAPH)
		{
			// Only the overall grade is set for paragraphs, and any other record type leaves the
			// results untouched.
			Chivox.WordGrade = (int)UnityEngine.Random.Range(10, 100);
		}
	}

	/// <summary>
	/// 函数功能：把时间戳转换成DateTime
	/// 输入参数：10位long型的时间戳，精确到秒
	/// 返回结果：返回DateTime型结果，精确到秒
	/// </summary>
	public static System.DateTime GetDateTime(string timeStamp)
	{
		// Adds seconds as ticks, at 10,000,000 ticks per second, to the Unix epoch converted to
		// local time. For example, "86400" gives one day after the local epoch. A non-numeric
		// string throws from long.Parse.
		DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		long lTime = long.Parse(timeStamp) * 10000000;
		TimeSpan toNow = new TimeSpan(lTime);
		return dtStart.Add(toNow);
	}

	//接入先声对备案计算SIGN
	public static string UserMd5(string str)
	{
		string cl = str;
		StringBuilder pwd = new StringBuilder();
		MD5 md5 = MD5.Create();//实例化一个md5对像
							   // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
		byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
		for (int i = 0; i < s.Length; i++)
		{
			// 将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
			pwd.Append(s[i].ToString("x2"));
		}
		return pwd.ToString();
	}

	//获取时间戳
	public static string GetTimeStamp(bool bflag = true)
	{
		// Measured from the UTC epoch. Convert.ToInt64 rounds the fractional part to the nearest
		// whole number rather than cutting it off.
		TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		string ret = string.Empty;
		if (bflag)
		{
			//秒级时间戳
			ret = Convert.ToInt64(ts.TotalSeconds).ToString();
		}
		else
		{
			//毫秒级时间戳
			ret = Convert.ToInt64(ts.TotalMilliseconds).ToString();
		}
		return ret;
	}

	/// <summary>
	/// 去除字串中符号
	/// </summary>
	/// <param name="pStr"></param>

	public static string RemoveSymbol(string pStr)
	{
		// Deletes : , ! . ? and - everywhere, then turns each "/" into a space and trims the ends.
		// For example, "well-done/ok." becomes "welldone ok".
		pStr = System.Text.RegularExpressions.Regex.Replace(pStr, "[:,!...?.-]", "");
		pStr = System.Text.RegularExpressions.Regex.Replace(pStr, "[/]", " ");
		return pStr.Trim();
	}

	public static IEnumerator WaitFrames(int frameCount)
	{
		// Waits one frame per count. Zero or a negative count finishes at once.
		while (frameCount > 0)
		{
			frameCount--;
			yield return null;
		}
	}

	public static BadgeType GetBadgeType(string pCourseId)
	{
		// Any course id other than "BADGE" or "EXAM" maps to the book badge.
		var badgeType = BadgeType.Book;
		switch (pCourseId)
		{
			case "BADGE":
				badgeType = BadgeType.Power;
				break;

			case "EXAM":
				badgeType = BadgeType.Exam;
				break;
		}
		return badgeType;
	}

	/// <summary>
	/// 根据评分染颜色
	/// </summary>
	/// <param name="pStr"></param>
	/// <param name="score"></param>
	/// <returns></returns>
	public static string SetTextColor(string pStr, int pScore)
	{
		// A score of -1 means "not scored" and returns the text unchanged.
		if (pScore == -1)
		{
			return pStr;
		}

		// Wraps the text in rich-text color tags: green at or above scoreHigh, red at or below
		// scoreLow, orange in between.
		if (pScore >= Constants.scoreHigh)
		{
			return "<color=#33ff33>" + pStr + "</color>";
		}
		else if (pScore <= Constants.scoreLow)
		{
			return "<color=#ff0033>" + pStr + "</color>";
		}
		return "<color=#ff6600>" + pStr + "</color>";
	}

	/// <summary>
	/// 加载OL Word图片
	/// </summary>
	/// <param name="pWord"></param>
	/// <returns></returns>
	public static Sprite LoadOLWordIcon(string pWord)
	{
		string assetName;
		Sprite sprite = null;
		// "March" and "May" are looked up under the stripped name plus "(M)". Every other word
		// uses the stripped name alone.
		if (pWord == "March" || pWord == "May")
		{
			assetName = RemoveSymbol(pWord) + "(M)";
		}
		else
		{
			assetName = RemoveSymbol(pWord);
		}
		// The bundle is chosen from the raw word, not the asset name. If there is no bundle, the
		// result is null.
		AssetBundle temp_ab = AssetbundleManager.GetAB(pWord);
		if (temp_ab != null)
			sprite = temp_ab.LoadAsset<Sprite>(assetName);
		return sprite;
	}

	/// <summary>
	///根据id加载命名为id的图片
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static Sprite LoadPWordSprite(string id)
	{
		Sprite sprite = AssetbundleManager.PBookBundle.LoadAsset<Sprite>(id);
		if (sprite == null)
		{
			Debug.Log("[NoImage]------>" + id);
		}
		return sprite; 
	}

	/// <summary>
	/// 根据id加载命名为id的音频或例句
	/// </summary>
	/// <param name="id"></param>
	/// <param name="Isword"></param>
	/// <returns></returns>
	public static AudioClip LoadPAudio(string id, bool Isword = true)
	{
		AudioClip clip = null;
		if (Isword)
		{
			// Word audio comes from the phonics bundle, and any other audio comes from the book
			// bundle. A missing clip is logged and returned as null.
			clip = AssetbundleManager.PBookBundle.LoadAsset<AudioClip>(id);
		}
		else
		{
			clip = AssetbundleManager.BookBundle.LoadAsset<AudioClip>(id);
		}
		if (clip == null)
		{
			Debug.Log("[no audio]------->" + id);
		}
		return clip;
	}

	/// <summary>
	/// 复习图片
	/// </summary>
	/// <param name="pWord"></param>
	/// <returns></returns>
	private static Sprite LoadReviewWordSprite(string pWord)
	{
		// Review words with a phonics mapping use the mapped id's phonics sprite. Others fall back
		// to the same naming and bundle lookup as LoadOLWordIcon.
		string pw = TKData.Instance.GetReviewPWord(pWord);
		if (pw != null)
		{
			return LoadPWordSprite(pw);
		}
		string assetName = RemoveSymbol(pWord);
		Sprite sprite = null;
		if (pWord == "March" || pWord == "May")
		{
			assetName = RemoveSymbol(pWord) + "(M)";
		}
		AssetBundle temp_ab = AssetbundleManager.GetAB(pWord);
		if (temp_ab != null)
			sprite = temp_ab.LoadAsset<Sprite>(assetName);
		return sprite;
	}

	/// <summary>
	/// Load Word Sprite
	/// </summary>
	/// <param name="wordText"></param>
	/// <returns></returns>
	public static Sprite LoadWordSprite(string pWord)
	{
		// The checks run in a fixed order: phonics mode first, then review state, then "TKP" books
		// (by raw word), then the regular book bundle.
		if (TKData.IsPhonics)
		{
			return LoadPWordSprite(Data.runData.NowTask.GetID(pWord));
		}
		if (TKData.State == TKState.Review)
		{
			return LoadReviewWordSprite(pWord);
		}
		Sprite sp = null;
		if (Data.BookID.Contains("TKP"))
		{
			sp = AssetbundleManager.BookBundle.LoadAsset<Sprite>(pWord);
			return sp;
		}

		string assetName = RemoveSymbol(pWord);
		if (pWord == "March" || pWord == "May")
		{
			assetName = RemoveSymbol(pWord) + "(M)";
		}
		// In class mode the raw word is the asset name. Otherwise the stripped name is used, with
		// the "(M)" suffix for March/May.
		if (Director.inType == Director.InType.Class)
			sp = AssetbundleManager.BookBundle.LoadAsset<Sprite>(pWord);
		else
			sp = AssetbundleManager.BookBundle.LoadAsset<Sprite>(Data.BookID.Contains("TKP") ? pWord : assetName);
		return sp;
	}

	/// <summary>
	///  Load Ipa Sprite
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public static Sprite LoadIpaSprite(string code)
	{
		string assetName = RemoveSymbol(code);
		// Resources asset names are "IPA-" plus the code with its symbols removed.
		Sprite sp = Resources.Load<Sprite>(Constants.pathIpaImage + "IPA-" + assetName);
		if (sp == null)
		{
			Debug.Log("MI: " + code);
		}

		return sp;
	}

	/// <summary>
	/// load video clip
	/// </summary>
	/// <param name="videoName"></param>
	/// <returns></returns>

	public static VideoClip LoadVideoClip(string videoName)
	{
		Debug.Log("videoName: " + videoName);
		var clip = AssetbundleManager.BookBundle.LoadAsset<VideoClip>(videoName);
		Debug.Log(clip);
		return clip;
	}

	public static Sprite LoadLetterSprite(string id)
	{
		// Letter sprites are found by the "TKGAME-" prefix plus the id.
		var sp = Resources.Load<Sprite>(Constants.pathLetterImage + "TKGAME-" + id);
		if (sp == null)
		{
			Debug.Log("[letter sprite is null]-->" + id);
		}

		return sp;
	}

	/// <summary>
	/// 复习音频
	/// </summary>
	/// <param name="id"></param>
	/// <param name="isWord"></param>
	/// <returns></returns>
	private static AudioClip LoadReviewAudio(string id, bool isWord = true)
	{
		// A word with a review mapping loads phonics audio by the given id. Otherwise the word's
		// own bundle is tried, then WordBundle when there is none.
		if (isWord && TKData.Instance.GetReviewPWord(id) != null)
		{
			return LoadPAudio(id);
		}
		AssetBundle temp_ab = AssetbundleManager.GetAB(id);
		if (temp_ab == null)
			return AssetbundleManager.WordBundle.LoadAsset<AudioClip>(id);
		return temp_ab.LoadAsset<AudioClip>(id);
	}

	/// <summary>
	/// load audio
	/// </summary>
	/// <param name="id"></param>
	/// <param name="audioType">text could be word, ipa, sent, phonc, chant</param>
	/// <returns></returns>
	public static AudioClip LoadAudio(string id, string audioType = "word")
	{
		// The mode is checked in the same order as LoadWordSprite. Only audioType "word" counts as
		// a word for the phonics and review loaders.
		if (TKData.IsPhonics)
		{
			return LoadPAudio(id, audioType == "word");
		}
		if (TKData.State == TKState.Review)
		{
			return LoadReviewAudio(id, audioType == "word");
		}
		AudioClip clip;
		if (Data.BookID.Contains("TKP"))
		{
			if (audioType == "word")
				clip = AssetbundleManager.BookBundle.LoadAsset<AudioClip>(id);
			else
				clip = AssetbundleManager.BookBundle.LoadAsset<AudioClip>(id.Split('-')[3]);
			return clip;
		}

		string assetName = id;
		switch (audioType)
		{
			case "word":
				clip = AssetbundleManager.WordBundle.LoadAsset<AudioClip>(assetName);
				if (clip != null)
				{
					return clip;
				}
				else
				{
					Debug.Log("库里没有音频");
				}
				break;

			case "ipa":
				// The IPA branch strips symbols from the id. If the Resources lookup fails, that
				// stripped name is also what the book bundle fallback below uses.
				assetName = RemoveSymbol(id);
				clip = Resources.Load<AudioClip>(Constants.pathIPAAudio + assetName);
				if (clip != null)
				{
					return clip;
				}
				break;
			default:
				if (Director.inType == Director.InType.Class)
				{
					clip = AssetbundleManager.BookBundle.LoadAsset<AudioClip>(assetName);
					if (clip != null)
					{
						return clip;
					}
				}
				break;
		}
		// Every branch that did not return falls through to the book bundle, including a word
		// missing from WordBundle.
		clip = AssetbundleManager.BookBundle.LoadAsset<AudioClip>(assetName);
		if (clip == null)
		{
			Debug.Log("no audio<-- " + audioType + " -->" + id);
		}
		return clip;
	}

	/// <summary>
	/// 设置BarChart 评分数据
	/// </summary>
	/// <param name="wordBarChart"></param>
	/// <param name="score"></param>

	public static void SetWordScoreBar(BarChart wordBarChart, float score)
	{
		ChartData2D data = new ChartData2D();
		data[0, 0] = score;
		// The leftover bar is scoreMax minus the score, clamped at zero so a score above scoreMax
		// never gives a negative bar.
		float empty = Constants.scoreMax - score;
		if (empty < 0)
		{
			empty = 0;
		}
		data[Constants.emptyChartIndex, 0] = empty;
		wordBarChart.SetValues(ref data);
	}

	public static void SetPieChart(PieChart pPieChart, Text pScoreText, float pScore, int pMaxScore)
	{
		ChartData1D data = new ChartData1D();
		// The score is scaled to a pieScoreMax-based value. For example, 45 of 50 gives 0.9 ×
		// pieScoreMax. A zero maximum makes decimal.Divide throw.
		var i = (float)decimal.Divide((decimal)pScore, pMaxScore) * Constants.pieScoreMax;
		int chartIndex = 0;
		// The rounded-up value picks the slice index (4 at the maximum, then 3, 2 and 1 by the
		// high, mid and low thresholds, else 0), so the slice used sets the band shown. The rest
		// goes to the empty slot.
		if (Mathf.Ceil(i) >= Constants.pieScoreMax)
		{
			chartIndex = 4;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreHigh)
		{
			chartIndex = 3;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreMid)
		{
			chartIndex = 2;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreLow)
		{
			chartIndex = 1;
		}
		data[chartIndex] = i;
		data[Constants.emptyChartIndex] = Constants.pieScoreMax - i;
		pPieChart.SetValues(ref data);
		// Only this overload writes the raw score into the given text.
		pScoreText.text = pScore.ToString();
	}

	public static void SetPieChart(PieChart pPieChart, float pScore, float pMaxScore)
	{
		ChartData1D data = new ChartData1D();
		var i = (float)decimal.Divide((decimal)pScore, (decimal)pMaxScore) * Constants.pieScoreMax;
		int chartIndex = 0;
		if (Mathf.Ceil(i) >= Constants.pieScoreMax)
		{
			chartIndex = 4;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreHigh)
		{
			chartIndex = 3;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreMid)
		{
			chartIndex = 2;
		}
		else if (Mathf.Ceil(i) >= Constants.pieScoreLow)
		{
			chartIndex = 1;
		}

		data[chartIndex] = i;
		data[Constants.emptyChartIndex] = Constants.pieScoreMax - i;
		pPieChart.SetValues(ref data);
	}

	public static void SetPieChartMe(PieChart pPieChart, float pScore, float pMaxScore)
	{
		ChartData1D data = new ChartData1D();
		var i = (float)decimal.Divide((decimal)pScore, (decimal)pMaxScore) * Constants.pieScoreMax;
		// Unlike SetPieChart, there is no banding: the score always goes into slice 2.
		int chartIndex = 2;
		data[chartIndex] = i;
		data[Constants.emptyChartIndex] = Constants.pieScoreMax - i;
		pPieChart.SetValues(ref data);
	}

	/// <summary>
	/// 数字打乱顺序
	/// </summary>
	/// <param name="inputList"></param>

	public static List<T> GetRandomList<T>(List<T> inputList)
	{
		List<T> resultList = new List<T>();

		// Works on a copy, so inputList is left untouched. Each pass moves one randomly chosen
		// element into the result until the copy is empty.
		T[] tArray = new T[inputList.Count];
		inputList.CopyTo(tArray);

		//创建临时List，存放副本
		List<T> tempList = new List<T>();
		tempList.AddRange(tArray);

		//创建一个临时List,存放取余之后的List
		List<T> temp = new List<T>();

		//创建Random实例，使用时间做种子，防止随机数重复
		System.Random random = new System.Random(System.DateTime.Now.Millisecond);

		//当临时List存在元素时，执行循环
		while (tempList.Count > 0)
		{
			//从临时容器中随机挑取一个
			int tempIndex = random.Next(0, tempList.Count);
			T t = tempList[tempIndex];
			//删除临时容器中重复的记录
			tempList.Remove(t);
			//将删除副本之后的对象放入临时中
			temp.Add(t);
			//将临时容器中的成员添加到目标List中
			resultList.Add(t);
		}

		return resultList;
	}

	public static List<int> CreateRandom(int number, int maxNum)
	{
		List<int> intList = new List<int>();
		// Returns number distinct values in [0, maxNum). The loop can finish only when number is
		// no greater than maxNum.
		while (intList.Count < number)
		{
			int randomInt = UnityEngine.Random.Range(0, maxNum);
			if (!intList.Contains(randomInt))
				intList.Add(randomInt);
		}
		return intList;
	}

	/// <summary>
	/// 随机生成总和为某数，每项小于某数的数列
	/// </summary>
	/// <param name="count"></param>
	/// <param name="ceilingOfSum"></param>
	/// <returns></returns>

	public static int[] Rand(int count, int ceilingOfSum, int limitMax)
	{
		var array = new int[count];
		var maxvalue = limitMax;
		Debug.Log("[maxvalue]-->" + maxvalue);

		var rd = new System.Random();
		var sum = 0;
		for (int i = 0; i < array.Length; i++)
		{
			// Each start value is drawn from [0, limitMax) and raised to at least 1.
			array[i] = rd.Next(maxvalue);
			if (array[i] == 0)
				array[i] += 1;
			sum = sum + array[i];
		}

		// Random entries below limitMax are raised by one until the sum reaches ceilingOfSum. For
		// example, count 3, limitMax 5, ceiling 10 might start at 2,1,3 (sum 6) and take four
		// increments. A start sum already at or above the ceiling is returned as drawn.
		while (sum < ceilingOfSum)
		{
			var index = rd.Next(array.Length);
			if (array[index] < limitMax)
			{
				array[index] = array[index] + 1;
				sum = sum + 1;
			}
		}
		return array;
	}

	/// <summary>
	/// 获取句子录音时间
	/// </summary>
	/// <param name="pStr"></param>
	/// <returns></returns>

	public static float GetRecordTime(string pStr, bool ispar = false)
	{
		float i;
		var result = pStr.Split(' ');
		i = 2 + (result.Length - 2);
		for (int j = 0; j < result.Length; j++)
		{
			var ii = 0f;
			for (var jj = 0; jj < result[j].Length; jj++)
			{
				if (char.IsNumber(result[j], jj))
				{
					ii += 0.5f;
				}
			}
			i += ii;
		}
		if (ispar)
		{
			// The time stays below a cap: at most 179 for paragraphs and 39 otherwise.
			i = (i >= 180 ? 179 : i);
		}
		else
		{
			i = (i >= 40 ? 39 : i);
		}
		return i;
	}

	public static void SaveHeadSprite(string id, byte[] bytes)
	{
		// Portraits are stored as "<id>.png" under HeadPortrait in streamingAssetsPath, and the
		// folder is created on first save. An existing file with the same id is overwritten.
		var path = Application.streamingAssetsPath + "/HeadPortrait/";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		path = path + id + ".png";
		Debug.Log(path);
		File.WriteAllBytes(path, bytes);
	}

	public static void SaveHeadSprite(string id, Texture2D texture2D)
	{
		var path = Application.streamingAssetsPath + "/HeadPortrait/";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		byte[] bytes = texture2D.EncodeToPNG();
		path = path + id + ".png";
		File.WriteAllBytes(path, bytes);
	}

	public static Texture2D LoadHeadSpriteByIO(string id)
	{
		var path = Application.streamingAssetsPath + "/HeadPortrait/" + id + ".png";
		Debug.Log("[load headsprite]" + path);
		// Returns null when no file exists for the id, and also when the bytes cannot be decoded
		// as an image.
		if (!File.Exists(path))
		{
			return null;
		}
		System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open);
		fileStream.Seek(0, System.IO.SeekOrigin.Begin);
		byte[] bytes = new byte[fileStream.Length];
		fileStream.Read(bytes, 0, (int)fileStream.Length);
		fileStream.Close();
		fileStream.Dispose();
		fileStream = null;

		int width = 800;
		int height = 640;
		// The 800×640 size is only the starting size. LoadImage resizes the texture to the image's
		// own dimensions.
		var spriteTexture = new Texture2D(width, height);
		if (spriteTexture.LoadImage(bytes))
		{
			return spriteTexture;
		}

		return null;
	}

	/// <summary>
	/// 更改boss图片大小
	/// </summary>
	/// <param name="rect"></param>
	/// <returns></returns>
	public static IEnumerator UpdateLayout(RectTransform rect, Action action = null)
	{
		// Rebuilds the layout and waits for the end of the frame twice, so the callback runs only
		// after sizes have settled.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
		yield return new WaitForEndOfFrame();
		var scale = rect.localScale;
		float width = rect.rect.width;
		float height = rect.rect.height;
		LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
		yield return new WaitForEndOfFrame();
		action?.Invoke();
	}

	/// <summary>
	/// 打乱list数组排序
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="ListT"></param>
	/// <returns></returns>

	public static List<T> RandomSortList<T>(List<T> ListT)
	{
		System.Random random = new System.Random();
		List<T> newList = new List<T>();
		foreach (T item in ListT)
			newList.Insert(random.Next(newList.Count + 1), item);
		return newList;
	}

	/// <summary>
	/// 处理音频的分秒
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>

	public static float GetTime(string str)
	{
		float time = 0;
		if (str != "" && str.Contains(":"))
		{
			string[] strs = str.Split(':');
			// Reads "m:s" or "m:s:cc", where the third part is hundredths. For example, "1:30:50"
			// gives 60 + 30 + 0.5 = 90.5. Text without ":" gives 0, and non-numeric parts throw.
			time = int.Parse(strs[0]) * 60 + int.Parse(strs[1]);
			if (strs.Length > 2)
			{
				time += (int.Parse(strs[2]) / 100f);
			}
		}
		Debug.Log(time);
		return time;
	}


	/// <summary>
	/// 去除字串中标点符号
	/// </summary>
	/// <param name="pStr"></param>

	public static string RemoveSentensSymbol(string pStr)
	{
		// Removes ASCII and full-width punctuation and quotes. Unlike RemoveSymbol, it keeps "-"
		// and "/" and does not trim.
		pStr = System.Text.RegularExpressions.Regex.Replace(pStr, "[:：.。,，;；?？!！\"“”]", "");
		return pStr;
	}

	/// <summary>
	/// 大写转小写
	/// </summary>
	/// <param name="pStr"></param>
	/// <returns></returns>
	public static string ToLower(string pStr)
	{
		string tname = pStr;
		string tostring = string.Empty;
		foreach (char c in tname)
		{
			// Only ASCII A–Z are lowered. All other characters, including non-ASCII letters, are
			// copied unchanged.
			if (c >= 'A' && c <= 'Z')
			{
				tostring += c.ToString().ToLower();
			}
			else
			{
				tostring += c.ToString();
			}
		}
		return tostring;
	}

	//ADDRESSFAM为获取IP数据类型的枚举类。IPv4 = 0,IPv6 = 1
	public static string GetIP(ADDRESSFAM Addfam)
	{

		//Return null if ADDRESSFAM is Ipv6 but Os does not support it

		if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
		{

			// Returns null only for IPv6 on an OS without IPv6 support. Otherwise the result is a
			// string, empty when nothing matches.
			return null;

		}
		string output = ""; //声明要返回的字符类型
		foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
		{
			NetworkInterfaceType _type1 = NetworkInterfaceType.Wireless80211;  //声明无线网络
			NetworkInterfaceType _type2 = NetworkInterfaceType.Ethernet;  //声明有线网类型
			// Only wireless or Ethernet interfaces that are up are scanned.
			if ((item.NetworkInterfaceType == _type1 || item.NetworkInterfaceType == _type2) && item.OperationalStatus == OperationalStatus.Up)  //当网络为无线网或者有线网表示当前已经开启采集IP是有效的
			{

				#region IPV4判断分支
				if (Addfam == ADDRESSFAM.IPv4)   //IP判断类型
				{
					foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
					{
						//IPV4
						if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
						{
							// Every match overwrites output, so the last matching address across
							// all scanned interfaces is the one returned.
							output = ip.Address.ToString();
						}
					}
				}
				#endregion

				#region IPV6判断分支
				else if (Addfam == ADDRESSFAM.IPv6)
				{
					foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
					{
						//IPV6
						if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
						{
							output = ip.Address.ToString();
						}
					}
				}
				#endregion
			}
		}
		return output;
	}
}

