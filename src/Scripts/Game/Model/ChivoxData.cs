/*
 * Holds one speech-scoring exchange as plain serializable data. It carries the application, token
 * and record ids, then the parameters block with app signature fields, request settings, audio
 * format and reference text. The result block holds the overall, accuracy, pronunciation,
 * integrity, fluency and rhythm scores, audio info and a list of per-unit details, with eof beside
 * it. No method here fills or checks any of it.
 */
using System.Collections.Generic;

[System.Serializable]
public class ChivoxData
{
    public string applicationId;
    /// <summary>
    /// tokenId also appears inside RequestStruct; the two are separate fields, and nothing here
    /// copies one into the other.
    /// </summary>
    public string tokenId;
    public string recordId;
    public string dtLastResponse;
    public ResultStruct result;
    public int eof;
    /// <summary>
    /// params is a C# keyword, so a lowercase field of that name would need an @ prefix.
    /// </summary>
    public ParamsStruct Params;
    [System.Serializable]
    public struct ParamsStruct
    {
        public AppStruct app;
        public RequestStruct request;
        public AudioStruct audio;
        /// <summary>
        /// refText is repeated inside request as a separate field; this class does not keep the two
        /// equal.
        /// </summary>
        public string refText;
        [System.Serializable]
        public struct AppStruct
        {
            public int timestamp;
            public string sig;
            public string applicationId;
            public string userId;
            public string clientId;
        }
        [System.Serializable]
        public struct AudioStruct
        {
            public int sampleRate;
            public int channel;
            public int sampleBytes;
            public string audioType;
        }
        [System.Serializable]
        public struct RequestStruct
        {
            public string coreType;
            public string tokenId;
            public string refText;
            public int rank;
            public float precision;
        }
    }
    [System.Serializable]
    public struct ResultStruct
    {
        public int useref;
        public string version;
        public int rank;
        public string res;
        public int integrity;
        public int forceout;
        public int pron;
        public InfoStruct info;
        public int textmode;
        public int wavetime;
        public int en_prob;
        public int pretime;
        public int delaytime;
        public int usehookw;
        public int overall;
        public bool is_en;
        public RhythmStruct rhythm;
        public int accuracy;
        /// <summary>
        /// One DetailsStruct per scored unit, each carrying its own score, timing and index fields
        /// beside the overall values above.
        /// </summary>
        public List<DetailsStruct> details;
        public FluencyStruct fluency;
        public int systime;
        [System.Serializable]
        public struct DetailsStruct
        {
            public int fluency;
            public int dur;
            public int endindex;
            public int beginindex;
            public int end;
            public int stressref;
            public int toneref;
            public int stressscore;
            /// <summary>
            /// char is a C# keyword, hence the capital C.
            /// </summary>
            public string Char;
            public int start;
            public int sensescore;
            public int senseref;
            public int tonescore;
            public int indict;
            public int score;
        }
        [System.Serializable]
        public struct FluencyStruct
        {
            public int pause;
            public int overall;
            public int speed;
        }
        [System.Serializable]
        public struct InfoStruct
        {
            public int snr;
            public int trunc;
            public float clip;
            public int volume;
            public int tipId;
        }
        [System.Serializable]
        public struct RhythmStruct
        {
            public int stress;
            public int overall;
            public int sense;
            public int tone;
        }
    }
}
