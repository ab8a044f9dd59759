// Plain stand-in for Facebook's sign-in and sharing service: init and login succeed at once,
// and what would be posted is logged.
using System.Linq;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
        public readonly string Text;

        public FBResult(string text)
        {
            Text = text;
        }
    }

    public static class FB
    {
        // A test may set these back to start over.
        public static bool IsInitialized { get; set; }
        public static bool IsLoggedIn { get; set; }

        /// <summary>
        /// Facebook's SDK calls onHideUnity when its own views pause and resume the game; this stub
        /// never calls it.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("FB.Init");
            onInitComplete();
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            IsLoggedIn = true;
            Debug.Log("FB.Login " + scope);
            callback(new FBResult("logged in"));
        }

        public static void Feed(string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", FacebookDelegate callback = null)
        {
            Debug.Log("FB.Feed " + link + " | " + linkName + " | " + linkCaption + " | " + linkDescription);
            if (callback != null)
                callback(new FBResult("posted"));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
        {
            Debug.Log("FB.API " + query + " " + method + " " + string.Join(", ", formData.fields.Select(f => f.Key + "=" + f.Value))
                + " " + string.Join(", ", formData.data.Select(d => d.Key + ": " + d.Value.Length + " bytes")));
            callback(new FBResult("posted"));
        }
    }
}
