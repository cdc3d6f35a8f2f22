// Plain stand-in for the Facebook SDK (Facebook.Unity): Init calls back and sets IsInitialized,
// ActivateApp logs and counts, and ShareLink hides the game for its dialog (the hide callback gets
// false, then true a moment later) and calls back.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult { }
    public interface IShareResult : IResult { bool Cancelled { get; } }

    public static class FB
    {
        sealed class ShareResult : IShareResult { public bool Cancelled { get { return false; } } }

        static HideUnityDelegate s_onHide;
        public static bool IsInitialized { get; private set; }
        /// <summary>App activations logged so far (the stand-in's own record).</summary>
        public static int Activations { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            s_onHide = onHideUnity;
            UnityEngine.Debug.Log("Facebook: initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Activations++;
            UnityEngine.Debug.Log("Facebook: app activated");
        }

        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            UnityEngine.Debug.Log("Facebook: share dialog for " + contentURL);
            s_onHide?.Invoke(false);
            UnityEngine.Engine.After(1f, () =>
            {
                s_onHide?.Invoke(true);
                UnityEngine.Debug.Log("Facebook: shared");
                callback?.Invoke(new ShareResult());
            });
        }

        internal static void ResetState() { IsInitialized = false; Activations = 0; s_onHide = null; }
    }
}
