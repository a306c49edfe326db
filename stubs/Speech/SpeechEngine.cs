// 替身：驰声/先声语音评测 SDK（ChivoxAIEngine.Engine、SSoundEngine）与评分云端。
// 一次评测：Start(参数 JSON, 回调) → Feed(16 位单声道 PCM) → Stop()。Stop 时就地评分，结果 JSON 在下一次
// UnityUpdate()/Engine.StaticUnityUpdate() 里交给回调（SDK 在主线程回调）；Cancel() 作废这次评测。
// 评分只听响度：参考文本的每个词分到录音里的一段，按那段的 RMS 电平给 0~100 分（静音 0 分，越响越高）。
// 结果按 params.request.coreType，字段是 src/ 的调用方（CoreEngine.Update、GlobalRecordMark.CallBack、PRecordData）读的那些：
//   en.word.score  result.overall/pron，details[i].char/score/phone[j].char/score
//   en.sent.score  result.overall/integrity/accuracy/fluency.overall，details[i].char/score
//                  （驰声在 details 里也列出词间的空格标点，不带 score；先声只列词）
//   en.pred.score  同上几项分数，details 按句：[{text, words:[{text, score}]}]
//   en.sent.rec    驰声的限定句识别：result.rec（说的是 lm 里哪一句）/conf
//   en.pcha.score  先声的限定句评测：result.overall/index（从 1 数，对应 params.request.lm）
// 每个结果还带 refText 和原样回送的 params。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ChivoxAIEngine
{
    /// <summary>驰声评测引擎。</summary>
    public class Engine
    {
        private static readonly List<KeyValuePair<Engine, Action>> answers = new List<KeyValuePair<Engine, Action>>();
        private JObject session;
        private Action<string> callback;
        private MemoryStream audio;
        private bool deleted;

        public static string GetDeviceId() => SystemInfo.deviceUniqueIdentifier;

        /// <summary>开始一次评测；0 为成功。</summary>
        public int Start(string param, Action<string> onResult)
        {
            if (deleted) return -1;
            try { session = JObject.Parse(param); }
            catch (JsonException) { session = null; }
            if (session?["request"]?["coreType"] == null) { session = null; return -2; }
            callback = onResult;
            audio = new MemoryStream();
            return 0;
        }

        public int Feed(byte[] data, int size)
        {
            if (session == null) return -1;
            audio.Write(data, 0, size);
            return 0;
        }

        public int Stop()
        {
            if (session == null) return -1;
            var pcm = audio.ToArray();
            var samples = new float[pcm.Length / 2];
            for (int i = 0; i < samples.Length; i++) samples[i] = BitConverter.ToInt16(pcm, i * 2) / 32768f;
            int rate = (int?)session["audio"]?["sampleRate"] ?? 16000;
            string json = Answer(session, new Level(samples, rate)).ToString(Formatting.None);
            var cb = callback;
            answers.Add(new KeyValuePair<Engine, Action>(this, () => cb?.Invoke(json)));
            session = null;
            return 0;
        }

        public int Cancel()
        {
            session = null;
            answers.RemoveAll(a => a.Key == this);
            return 0;
        }

        public void Delete() { Cancel(); deleted = true; }

        public void UnityUpdate() => Deliver(this);
        public static void StaticUnityUpdate() => Deliver(null);

        private static void Deliver(Engine only)
        {
            foreach (var a in answers.Where(a => only == null || a.Key == only).ToList())
                if (answers.Remove(a)) a.Value();
        }

        // ---------- 各家的写法 ----------
        /// <summary>音素名（用 app 的 ipaChart 的写法）。</summary>
        protected virtual string PhoneName(string phone) => phone;
        /// <summary>句子的 details 是否列出词间的空格标点。</summary>
        protected virtual bool ListGaps => true;

        // ---------- 评分 ----------
        private static readonly Regex WordPattern = new Regex(@"[A-Za-z0-9]+(?:['’-][A-Za-z0-9]+)*");

        /// <summary>
        /// Scores are computed locally from loudness, with word positions spread by letter count
        /// rather than aligned to the audio. The SDK scores pronunciation against the reference
        /// text, so a loud recording of the wrong words still scores high here.
        /// </summary>
        private JObject Answer(JObject param, Level level)
        {
            var request = (JObject)param["request"];
            string coreType = (string)request["coreType"];
            string refText = (string)request["refText"] ?? "";
            var words = WordPattern.Matches(refText).Cast<Match>().ToList();
            var result = new JObject();
            switch (coreType)
            {
                case "en.word.score":
                {
                    var scores = level.ScoreWords(words.Select(w => w.Value).ToList());
                    var details = new JArray();
                    for (int i = 0; i < words.Count; i++)
                    {
                        var phones = Phones(words[i].Value);
                        var phoneScores = level.Split(level.WordSpans[i], phones.Count);
                        details.Add(new JObject
                        {
                            ["char"] = words[i].Value,
                            ["score"] = scores[i],
                            ["phone"] = new JArray(phones.Select((p, j) => new JObject { ["char"] = PhoneName(p), ["score"] = phoneScores[j] })),
                        });
                    }
                    result["overall"] = result["pron"] = Average(scores);
                    result["details"] = details;
                    break;
                }
                case "en.sent.score":
                {
                    var scores = level.ScoreWords(words.Select(w => w.Value).ToList());
                    AddSummary(result, scores, level);
                    var details = new JArray();
                    int at = 0;
                    for (int i = 0; i < words.Count; i++)
                    {
                        if (ListGaps && words[i].Index > at) details.Add(new JObject { ["char"] = refText.Substring(at, words[i].Index - at) });
                        details.Add(new JObject { ["char"] = words[i].Value, ["score"] = scores[i] });
                        at = words[i].Index + words[i].Length;
                    }
                    if (ListGaps && at < refText.Length) details.Add(new JObject { ["char"] = refText.Substring(at) });
                    result["details"] = details;
                    break;
                }
                case "en.pred.score":
                {
                    var scores = level.ScoreWords(words.Select(w => w.Value).ToList());
                    AddSummary(result, scores, level);
                    var details = new JArray();
                    int k = 0;
                    foreach (var sentence in Regex.Split(refText.Trim(), @"(?<=[.!?])\s+").Where(s => s != ""))
                    {
                        var list = new JArray();
                        foreach (Match m in WordPattern.Matches(sentence))
                        {
                            list.Add(new JObject { ["text"] = m.Value, ["score"] = scores[k] });
                            k++;
                        }
                        details.Add(new JObject { ["text"] = sentence, ["words"] = list });
                    }
                    result["details"] = details;
                    break;
                }
                case "en.sent.rec":
                case "en.pcha.score":
                {
                    // 限定的几句里说的是哪句：看有声段的长短和哪句的朗读时长最接近
                    var choices = (request["lm"] as JArray)?.Select(t => (string)t["text"] ?? "").ToList()
                                  ?? refText.Split('|').Select(s => s.Trim()).ToList();
                    int best = -1;
                    double fit = 0;
                    for (int i = 0; i < choices.Count && level.Voiced; i++)
                    {
                        double expected = Level.ReadingSeconds(WordPattern.Matches(choices[i]).Cast<Match>().Select(m => m.Value));
                        double f = Math.Min(expected, level.VoicedSeconds) / Math.Max(expected, level.VoicedSeconds);
                        if (f > fit) { fit = f; best = i; }
                    }
                    if (coreType == "en.sent.rec")
                    {
                        result["rec"] = best < 0 ? "" : choices[best];
                        result["conf"] = (int)Math.Round(fit * 100);
                    }
                    else
                    {
                        result["overall"] = best < 0 ? 0 : level.VoicedScore;
                        result["index"] = best + 1;
                    }
                    break;
                }
                default:
                    return new JObject { ["errId"] = 20009, ["error"] = "unsupported coreType: " + coreType, ["params"] = param };
            }
            return new JObject
            {
                ["tokenId"] = Guid.NewGuid().ToString("N"),
                ["refText"] = refText,
                ["params"] = param,
                ["result"] = result,
                ["eof"] = 1,
            };
        }

        private static int Average(IList<int> scores) => scores.Count == 0 ? 0 : (int)Math.Round(scores.Average());

        /// <summary>整句的分：完整度 = 读出（有声）的词占多少，准确度 = 读出的词的平均分，流利度 = 朗读段里有声的比例。</summary>
        private static void AddSummary(JObject result, IList<int> scores, Level level)
        {
            var spoken = scores.Where(s => s > 0).ToList();
            result["overall"] = Average(scores);
            result["integrity"] = scores.Count == 0 ? 0 : (int)Math.Round(100.0 * spoken.Count / scores.Count);
            result["accuracy"] = Average(spoken);
            result["fluency"] = new JObject { ["overall"] = level.Fluency };
        }

        // ---------- 拼写 → 音素（粗略的自然拼读规则，音素名是 app 的 ipaChart 的键） ----------
        private static readonly Dictionary<string, string> Graphemes = new Dictionary<string, string>
        {
            { "tch", "ch" }, { "igh", "ay" }, { "ear", "ia" }, { "eer", "ia" }, { "air", "ea" }, { "are", "ea" }, { "ure", "ua" },
            { "th", "th" }, { "sh", "sh" }, { "ch", "ch" }, { "ph", "f" }, { "wh", "w" }, { "ck", "k" }, { "ng", "ng" }, { "qu", "k w" },
            { "kn", "n" }, { "wr", "r" }, { "gh", "" }, { "ee", "iy" }, { "ea", "iy" }, { "oo", "uw" }, { "ai", "ey" }, { "ay", "ey" },
            { "ei", "ey" }, { "oa", "ow" }, { "ow", "aw" }, { "ou", "aw" }, { "oi", "oy" }, { "oy", "oy" }, { "au", "ao" }, { "aw", "ao" },
            { "ew", "uw" }, { "ue", "uw" }, { "ar", "aa" }, { "or", "ao" }, { "er", "er" }, { "ir", "er" }, { "ur", "er" },
            { "a", "ae" }, { "e", "eh" }, { "i", "ih" }, { "o", "oh" }, { "u", "ah" }, { "b", "b" }, { "c", "k" }, { "d", "d" },
            { "f", "f" }, { "g", "g" }, { "h", "hh" }, { "j", "jh" }, { "k", "k" }, { "l", "l" }, { "m", "m" }, { "n", "n" },
            { "p", "p" }, { "q", "k" }, { "r", "r" }, { "s", "s" }, { "t", "t" }, { "v", "v" }, { "w", "w" }, { "x", "k s" },
            { "y", "y" }, { "z", "z" },
        };
        private static readonly Dictionary<char, string> LongVowels = new Dictionary<char, string> { { 'a', "ey" }, { 'e', "iy" }, { 'i', "ay" }, { 'o', "ow" }, { 'u', "uw" } };
        private static readonly HashSet<string> VoicedTh = new HashSet<string> { "the", "this", "that", "these", "those", "they", "them", "their", "there", "then", "than", "with" };
        private static bool IsVowel(char c) => "aeiou".IndexOf(c) >= 0;

        /// <summary>
        /// Phones are guessed from spelling rules, unlike the SDK's phone detail, so irregular
        /// words come out wrong. For example, "one" has a silent e after a vowel and a consonant,
        /// so the o takes the long vowel "ow" and the result is ow n.
        /// </summary>
        private static List<string> Phones(string word)
        {
            string w = new string(word.ToLowerInvariant().Where(c => c >= 'a' && c <= 'z').ToArray());
            int n = w.Length;
            bool silentE = n > 2 && w[n - 1] == 'e' && !IsVowel(w[n - 2]);
            bool magicE = silentE && IsVowel(w[n - 3]) && w[n - 2] != 'r';   // care/pure 归 are/ure
            var phones = new List<string>();
            for (int i = 0; i < (silentE ? n - 1 : n);)
            {
                if (magicE && i == n - 3) { phones.Add(LongVowels[w[i]]); i++; continue; }
                if (i > 0 && w[i] == w[i - 1] && !IsVowel(w[i])) { i++; continue; }   // 双写的辅音只读一次
                if (w[i] == 'y' && i == n - 1 && i > 0) { phones.Add(n <= 3 ? "ay" : "iy"); i++; continue; }
                if (w[i] == 'c' && i + 1 < n && "eiy".IndexOf(w[i + 1]) >= 0) { phones.Add("s"); i++; continue; }
                for (int len = Math.Min(3, n - i); len > 0; len--)
                {
                    string g = w.Substring(i, len);
                    if (!Graphemes.TryGetValue(g, out var p) || ((g == "kn" || g == "wr") && i > 0)) continue;
                    if (g == "th" && VoicedTh.Contains(w)) p = "dh";
                    phones.AddRange(p.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    i += len;
                    break;
                }
            }
            if (n > 0 && !phones.Any(p => "aeiou".IndexOf(p[0]) >= 0)) phones.Add("ax");   // 没有元音时（如 the）补一个弱读
            return phones;
        }

        /// <summary>录音的电平：按 20 毫秒一帧算 RMS；词在录音里的位置从第一个有声帧起，按字母数分配。</summary>
        private class Level
        {
            private const double Silence = 0.00316;      // -50 dBFS 以下算静音
            private readonly float[] x;
            private readonly int frame;
            private readonly bool[] voiced;
            private readonly int first, last;            // 第一个、最后一个有声帧
            public readonly List<(int from, int to)> WordSpans = new List<(int, int)>();
            private readonly int rate;

            public Level(float[] samples, int sampleRate)
            {
                x = samples;
                rate = Math.Max(1, sampleRate);
                frame = Math.Max(1, rate / 50);
                voiced = new bool[(x.Length + frame - 1) / frame];
                for (int f = 0; f < voiced.Length; f++) voiced[f] = Rms(f * frame, Math.Min(x.Length, (f + 1) * frame)) >= Silence;
                first = Array.IndexOf(voiced, true);
                last = Array.LastIndexOf(voiced, true);
            }

            public bool Voiced => first >= 0;
            public double VoicedSeconds => Voiced ? (last - first + 1) * (double)frame / rate : 0;
            public int VoicedScore => Voiced ? Score(Rms(first * frame, Math.Min(x.Length, (last + 1) * frame))) : 0;

            /// <summary>朗读段里有声帧的比例（0~100）。</summary>
            public int Fluency
            {
                get
                {
                    if (!Voiced || WordSpans.Count == 0) return 0;
                    int from = WordSpans[0].from / frame, to = Math.Max(from + 1, (WordSpans[WordSpans.Count - 1].to + frame - 1) / frame);
                    int count = 0;
                    for (int f = from; f < to && f < voiced.Length; f++) if (voiced[f]) count++;
                    return (int)Math.Round(100.0 * count / (to - from));
                }
            }

            /// <summary>估计的朗读时长：每个字母 0.08 秒，每个词再加 0.1 秒。</summary>
            public static double ReadingSeconds(IEnumerable<string> words) => words.Sum(w => 0.08 * w.Length + 0.1);

            /// <summary>给每个词一段录音并打分。朗读段从第一个有声帧起，长度取估计的朗读时长与到最后一个有声帧两者中长的那个。</summary>
            public List<int> ScoreWords(IList<string> words)
            {
                WordSpans.Clear();
                int start = Voiced ? first * frame : 0;
                int end = Voiced ? Math.Max((last + 1) * frame, start + (int)(ReadingSeconds(words) * rate)) : start;
                end = Math.Min(end, x.Length);
                double total = words.Sum(w => Math.Max(1, w.Length)), done = 0;
                foreach (var w in words)
                {
                    int from = start + (int)((end - start) * done / total);
                    done += Math.Max(1, w.Length);
                    WordSpans.Add((from, start + (int)((end - start) * done / total)));
                }
                return WordSpans.Select(s => Score(Rms(s.from, s.to))).ToList();
            }

            /// <summary>把一段录音平分成 parts 份，各自打分。</summary>
            public List<int> Split((int from, int to) span, int parts)
            {
                var scores = new List<int>();
                for (int i = 0; i < parts; i++)
                    scores.Add(Score(Rms(span.from + (span.to - span.from) * i / parts, span.from + (span.to - span.from) * (i + 1) / parts)));
                return scores;
            }

            private double Rms(int from, int to)
            {
                if (to <= from) return 0;
                double sum = 0;
                for (int i = from; i < to; i++) sum += x[i] * x[i];
                return Math.Sqrt(sum / (to - from));
            }

            /// <summary>电平换成分数：-50 dBFS 以下 0 分，-10 dBFS 以上 100 分，中间按分贝线性。</summary>
            private static int Score(double rms) =>
                rms < Silence ? 0 : (int)Math.Max(0, Math.Min(100, Math.Round((20 * Math.Log10(rms) + 50) * 2.5)));
        }
    }
}

/// <summary>先声评测引擎：用法与驰声引擎相同，结果用先声的写法（音素 ur/oo/ir/ar，句子 details 只列词）。</summary>
public class SSoundEngine : ChivoxAIEngine.Engine
{
    /// <summary>先声分配的应用号与密钥（取授权 warrant_id 时签名用）。</summary>
    public static string appKey = Environment.GetEnvironmentVariable("SSOUND_APPKEY") ?? "ssound-app";
    public static string secretKey = Environment.GetEnvironmentVariable("SSOUND_SECRETKEY") ?? "ssound-secret";

    private static readonly Dictionary<string, string> Names = new Dictionary<string, string> { { "ua", "ur" }, { "oh", "oo" }, { "ia", "ir" }, { "ea", "ar" } };
    protected override string PhoneName(string phone) => Names.TryGetValue(phone, out var name) ? name : phone;
    protected override bool ListGaps => false;
}
