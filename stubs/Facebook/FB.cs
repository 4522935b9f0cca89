// Stand-in for the Facebook SDK (its sign-in and its Graph server are not rebuilt): one local player
// logs in at once, the scores posted are kept in memory, and Canvas.Pay, being billing, is never paid.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string RawResult { get; }
        string Error { get; }
    }

    public interface ILoginResult : IResult { }

    class Result : ILoginResult
    {
        public string RawResult { get; set; }
        public string Error { get; set; }

        public override string ToString() => Error != null ? "Error: " + Error : RawResult;
    }

    public static class FB
    {
        /// <summary>The local player who logs in.</summary>
        public static string sPlayerId = "1", sPlayerName = "Player";
        static readonly Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(callback);

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(new { user_id = sPlayerId }) });
        }

        public static void LogOut() => IsLoggedIn = false;

        internal static void Reset()
        {
            IsInitialized = IsLoggedIn = false;
            scores.Clear();
        }

        /// <summary>Serves "/me/scores" POST and GET, and "/app/scores" GET; anything else is an error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback, IDictionary<string, string> formData = null)
        {
            string path = query.Split('?')[0];
            Result r = new Result { Error = "Unsupported request: " + method + " " + query };
            if (!IsLoggedIn)
                r.Error = "Not logged in";
            else if (path == "/me/scores" && method == HttpMethod.POST && formData != null && formData.TryGetValue("score", out string s) && int.TryParse(s, out int score))
            {
                scores[sPlayerId] = (sPlayerName, score);
                r = new Result { RawResult = JsonSerializer.Serialize(new { success = true }) };
            }
            else if ((path == "/app/scores" || path == "/me/scores") && method == HttpMethod.GET)
            {
                var data = scores.Where(p => path == "/app/scores" || p.Key == sPlayerId).OrderByDescending(p => p.Value.score).Select(p => new { score = p.Value.score, user = new { id = p.Key, name = p.Value.name } });
                r = new Result { RawResult = JsonSerializer.Serialize(new { data }) };
            }
            callback?.Invoke(r);
        }

        public static class Canvas
        {
            public static void Pay(string product, string display = "purchaseitem", int quantity = 1, FacebookDelegate<IResult> callback = null)
            {
                callback?.Invoke(new Result { Error = "Not paid: " + product });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    /// <summary>The SDK example's base: OnGUI draws the example's controls and the last result.</summary>
    public abstract class MenuBase : MonoBehaviour
    {
        protected string LastResponse = string.Empty;

        protected abstract void GetGui();

        private void OnGUI()
        {
            GetGui();
            if (LastResponse.Length > 0)
                GUILayout.Label(LastResponse);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void HandleResult(IResult result)
        {
            LastResponse = result == null ? "Null Response" : result.Error != null ? "Error Response: " + result.Error : "Success Response: " + result.RawResult;
            Debug.Log(LastResponse);
        }
    }
}
