using UnityEngine;

namespace PelreTec.SDK.Pay
{
    /// <summary>
    /// The pay side's object in the scene ("ValvobexPayRoot"): starts the pay manager
    /// and takes the answers the Android bridges send to it by name (UnitySendMessage).
    /// </summary>
    public class ValvobexPayRootComponent : MonoBehaviour
    {
        void Awake()
        {
            // The bridges answer this object by name, so it must outlive scene changes.
            DontDestroyOnLoad(gameObject);
            ValvobexPayManager.Instance.Init();
        }

        public void PayCallback(string jsonResult)
        {
            ValvobexPayManager.Instance.PayCallback(jsonResult);
        }

        public void LoginCallback(string jsonResult)
        {
            ValvobexPayManager.Instance.LoginCallback(jsonResult);
        }
    }
}
