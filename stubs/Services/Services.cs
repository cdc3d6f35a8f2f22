// Plain stand-ins for the outside services the game calls:
// - UnityEngine.Advertisements (Unity Ads): always initialized and ready; Show "plays" for a short
//   wait of real time, then calls back with the result the host or a test chose (Finished unless told).
// - UnityEngine.Analytics: records each event and logs it; nothing is sent.
// - RemoteSettings: no server; keys are those a test sets; Updated is raised once shortly after start,
//   as Unity's fetch does, unless a test says the server does not answer.
// - UnityEngine.Social (sign-in and leaderboards): the local user signs in; reported scores are kept
//   per leaderboard and come back from LoadScores.
// - AndroidJavaClass/AndroidJavaObject (the device): calls are logged and recorded, nothing vibrates.
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    internal static class Services
    {
        internal static void ResetState()
        {
            Advertisement.ResetState(); Analytics.Analytics.ResetState(); RemoteSettings.ResetState();
            Social.ResetState(); AndroidJavaObject.Calls.Clear(); Facebook.Unity.FB.ResetState();
            DG.Tweening.DOTween.ResetState(); PathologicalGames.PoolManager.ResetState(); Lean.Localization.LeanLocalization.ResetState();
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        /// <summary>The values the (absent) server holds; tests set them.</summary>
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        /// <summary>Whether the server answers the fetch at start (tests turn it off).</summary>
        public static bool Answers = true;

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static bool GetBool(string key, bool defaultValue = false) { return Values.TryGetValue(key, out object v) ? Convert.ToBoolean(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }

        /// <summary>Fetches again: Updated is raised when the server answers.</summary>
        public static void ForceUpdate()
        {
            if (!Answers) return;
            Debug.Log("RemoteSettings updated (" + Values.Count + " keys)");
            if (Updated != null) Engine.Guard(() => Updated(), "RemoteSettings.Updated");
        }

        internal static void ResetState()
        {
            Values.Clear(); Answers = true; Updated = null;
            Engine.After(0.5f, ForceUpdate);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made to the device, in order (the stand-in's own record).</summary>
        public static readonly List<string> Calls = new List<string>();
        readonly string m_Name;

        /// <summary>
        /// The class name is kept only to label recorded calls and the arguments are ignored,
        /// whereas Unity builds a Java object through JNI with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_Name = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record(fieldName, null);
            // No Java field is read here: an AndroidJavaObject type gets a new object named after
            // the field, and any other type gets its default value. Unity returns the field's real
            // value.
            return typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(m_Name + "." + fieldName) : default(FieldType);
        }
        /// <summary>
        /// Only records the call, while Unity invokes the Java method on the device.
        /// </summary>
        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        void Record(string method, object[] args)
        {
            List<string> parts = new List<string>();
            if (args != null)
                foreach (object a in args) parts.Add(a is Array arr ? "[" + string.Join(",", ToStrings(arr)) + "]" : Convert.ToString(a));
            string call = m_Name + "." + method + (args == null ? "" : "(" + string.Join(", ", parts) + ")");
            Calls.Add(call);
            Debug.Log("Android: " + call);
        }
        static IEnumerable<string> ToStrings(Array a) { foreach (object o in a) yield return Convert.ToString(o); }
        /// <summary>
        /// Empty here, whereas Unity's Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get { return "local-player"; } }
            public string userName { get { return "Player"; } }
            public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Social: signed in as " + userName); callback?.Invoke(true); }
        }

        sealed class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        sealed class Platform : ISocialPlatform
        {
            public readonly LocalUser user = new LocalUser();
            public ILocalUser localUser { get { return user; } }
        }

        static Platform s_platform = new Platform();
        static readonly Dictionary<string, List<Score>> s_boards = new Dictionary<string, List<Score>>();

        public static ISocialPlatform Active { get { return s_platform; } }
        public static ILocalUser localUser { get { return s_platform.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!s_platform.user.authenticated) { callback?.Invoke(false); return; }
            if (!s_boards.TryGetValue(board, out List<Score> list)) s_boards[board] = list = new List<Score>();
            Score mine = list.Find(s => s.userID == localUser.id);
            if (mine == null) list.Add(mine = new Score { leaderboardID = board, userID = localUser.id });
            if (score > mine.value) mine.value = score;
            list.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < list.Count; i++) list[i].rank = i + 1;
            Debug.Log("Social: score " + score + " reported to " + board);
            callback?.Invoke(true);
        }

        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            List<IScore> scores = new List<IScore>();
            if (s_boards.TryGetValue(board, out List<Score> list)) scores.AddRange(list);
            callback?.Invoke(scores.ToArray());
        }

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboards shown"); }

        internal static void ResetState() { s_platform = new Platform(); s_boards.Clear(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string id { get; } string userName { get; } }
    public interface ILocalUser : IUserProfile { bool authenticated { get; } void Authenticate(Action<bool> callback); }
    public interface IScore { string leaderboardID { get; } long value { get; } string userID { get; } int rank { get; } }
    public interface ISocialPlatform { ILocalUser localUser { get; } }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>The result the next ad ends with (the host's "ad" command and tests set it).</summary>
        public static ShowResult NextResult = ShowResult.Finished;
        /// <summary>Whether an ad is loaded and can be shown (tests set it).</summary>
        public static bool Ready = true;
        /// <summary>Seconds of real time an ad "plays".</summary>
        public static float PlayTime = 1f;
        /// <summary>Placements shown so far (the stand-in's own record).</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>
        /// Always true here, even before Initialize, while Unity Ads reports false until
        /// initialization has finished.
        /// </summary>
        public static bool isInitialized { get { return true; } }
        /// <summary>
        /// Ignores the game id and test mode and starts nothing, whereas Unity Ads begins
        /// initializing for that game id.
        /// </summary>
        public static void Initialize(string gameId, bool testMode = false) { Debug.Log("Ads initialized"); }
        /// <summary>
        /// The placement id is ignored, so every placement is ready or none is, as Ready says.
        /// Unity Ads tracks readiness per placement.
        /// </summary>
        public static bool IsReady(string placementId) { return Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            Shown.Add(placementId);
            Debug.Log("Ad '" + placementId + "' playing");
            Engine.After(PlayTime, () =>
            {
                Debug.Log("Ad '" + placementId + "' " + result);
                showOptions?.resultCallback?.Invoke(result);
            });
        }

        internal static void ResetState() { NextResult = ShowResult.Finished; Ready = true; PlayTime = 1f; Shown.Clear(); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }
    public enum Gender { Male = 0, Female = 1, Unknown = 2 }

    public static class Analytics
    {
        /// <summary>Events recorded so far: name and parameters (the stand-in's own record).</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Every overload here returns Ok. Unity's Analytics can also return results such as
        /// NotInitialized, AnalyticsDisabled or TooManyItems.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, (IDictionary<string, object>)null); }
        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position)
        {
            return CustomEvent(customEventName, new Dictionary<string, object> { { "x", position.x }, { "y", position.y }, { "z", position.z } });
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            List<string> parts = new List<string>();
            if (eventData != null) foreach (var p in eventData) parts.Add(p.Key + "=" + p.Value);
            Debug.Log("Analytics: " + customEventName + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : ""));
            return AnalyticsResult.Ok;
        }
        /// <summary>
        /// Returns Ok and sends nothing, while Unity sends the queued events to its servers.
        /// </summary>
        public static AnalyticsResult FlushEvents() { return AnalyticsResult.Ok; }
        /// <summary>
        /// Gender and birth year are recorded here as custom events named user.gender and
        /// user.birthYear. Unity sets them as user attributes instead of sending custom events.
        /// </summary>
        public static AnalyticsResult SetUserGender(Gender gender) { return CustomEvent("user.gender", new Dictionary<string, object> { { "gender", gender } }); }
        public static AnalyticsResult SetUserBirthYear(int birthYear) { return CustomEvent("user.birthYear", new Dictionary<string, object> { { "year", birthYear } }); }

        internal static void ResetState() { Events.Clear(); }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName, int levelIndex, IDictionary<string, object> eventData = null)
        {
            return Analytics.CustomEvent("level_start", Merge(levelName, levelIndex, eventData));
        }
        public static AnalyticsResult LevelComplete(string levelName, int levelIndex, IDictionary<string, object> eventData = null)
        {
            return Analytics.CustomEvent("level_complete", Merge(levelName, levelIndex, eventData));
        }
        static IDictionary<string, object> Merge(string name, int index, IDictionary<string, object> data)
        {
            Dictionary<string, object> d = new Dictionary<string, object> { { "level_name", name }, { "level_index", index } };
            if (data != null) foreach (var p in data) d[p.Key] = p.Value;
            return d;
        }
    }
}
