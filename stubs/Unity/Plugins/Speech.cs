// Stand-in of the speech plug-ins the app imports: KKSpeech (the mobile recogniser's permission check)
// and UnityWebGLSpeechDetection (the desktop proxy that drives a browser's speech API). Device
// stand-in: a desktop microphone is assumed present and allowed, and no speech proxy exists here.
using System.Diagnostics;
using UnityEngine;

namespace KKSpeech
{
    public enum AuthorizationStatus { Authorized, Denied, NotDetermined, Restricted }

    public static class SpeechRecognizer
    {
        public static AuthorizationStatus GetAuthorizationStatus() => AuthorizationStatus.Authorized;
    }
}

namespace UnityWebGLSpeechDetection
{
    public interface ISpeechDetectionPlugin
    {
        bool IsAvailable();
        void ManagementLaunchProxy();
    }

    public class ProxySpeechDetectionPlugin : MonoBehaviour, ISpeechDetectionPlugin
    {
        static ProxySpeechDetectionPlugin instance;
        /// <summary>The launched proxy's process; stays null, as no proxy is launched here.</summary>
        public static Process process;

        /// <summary>The plug-in object of the scene; one is made (kept across scenes) when none exists.</summary>
        public static ProxySpeechDetectionPlugin GetInstance()
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<ProxySpeechDetectionPlugin>();
                if (instance == null)
                {
                    var go = new GameObject("ProxySpeechDetectionPlugin");
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<ProxySpeechDetectionPlugin>();
                }
            }
            return instance;
        }

        void Awake() { if (instance == null) instance = this; }

        public bool IsAvailable() => false;
        public void ManagementLaunchProxy() => UnityEngine.Debug.Log("[Speech] ManagementLaunchProxy: no speech proxy exists here");
    }
}
