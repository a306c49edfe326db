using Photon.Pun;

namespace new_Engine
{
    /// <summary>
    /// Photon 连接管理
    /// </summary>
    public class PhotonEngine : MonoBehaviourPunCallbacks
    {
        public static PhotonEngine Instance;

        void Awake()
        {
            Instance = this;
        }

        public bool IsConnected()
        {
            return PhotonNetwork.IsConnected;
        }

        public void DisConnected()
        {
            PhotonNetwork.Disconnect();
        }
    }
}
