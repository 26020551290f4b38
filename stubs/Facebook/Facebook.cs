// Stand-in for the Facebook SDK for Unity (Facebook.Unity): it initializes; login is declined; ShareLink succeeds
// with a RawResult echoing what was shared; AppRequest answers with FB.AppRequestRecipients (none: cancelled).
// Both print one line with what the device's dialog would show.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public class AccessToken
    {
        // Nobody logs in here.
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        // The ids the player picks in the app request dialog (none: the dialog is cancelled).
        public static readonly List<string> AppRequestRecipients = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            // onHideUnity is never called here, while the Facebook SDK calls it when its own UI
            // covers the game.
            onInitComplete();
        }

        /// <summary>
        /// Empty here; the Facebook SDK logs an app activation event for its analytics.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(Result.Cancel());
        }

        public static void LogOut()
        {
        }

        public static void AppRequest(string message, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            // filters, excludeIds, maxRecipients, data and title are ignored here; the Facebook
            // SDK uses them to shape the request dialog and the request it sends.
            Console.WriteLine("Facebook invite: " + message + " | to: "
                + (AppRequestRecipients.Count == 0 ? "none (cancelled)" : string.Join(", ", AppRequestRecipients)));
            if (AppRequestRecipients.Count == 0)
            {
                callback(Result.Cancel());
                return;
            }
            callback(new Result(new Dictionary<string, object>
            {
                { "request", "1" },
                { "to", string.Join(",", AppRequestRecipients) }
            }));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription,
            Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("Facebook share: " + contentTitle + " | " + contentDescription.Replace('\n', ' ')
                + (contentURL == null ? "" : " | " + contentURL));
            callback(new Result(new Dictionary<string, object>
            {
                { "postId", "1" },
                { "contentURL", contentURL == null ? null : contentURL.ToString() },
                { "contentTitle", contentTitle },
                { "contentDescription", contentDescription },
                { "photoURL", photoURL == null ? null : photoURL.ToString() }
            }));
        }

        private class Result : ILoginResult, IAppRequestResult, IShareResult
        {
            public Result(Dictionary<string, object> raw)
            {
                RawResult = JsonConvert.SerializeObject(raw);
                Cancelled = raw.ContainsKey("cancelled");
            }

            public static Result Cancel()
            {
                return new Result(new Dictionary<string, object> { { "cancelled", true } });
            }

            public string Error { get { return null; } }
            public bool Cancelled { get; private set; }
            public string RawResult { get; private set; }
        }
    }
}
