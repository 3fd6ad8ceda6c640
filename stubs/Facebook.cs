// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): a plain local sign-in service.
// It is logged out at start; logging in signs in the one local user below. Every call answers at
// once, running its callback inside the call.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public const string LocalUserId = "100000000000001";
        public const string LocalUserName = "Local Player";

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalUserId };
            callback?.Invoke(new Result());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers "/me" with the local user's id and name, "/me/friends" with no friends and a
        /// picture query with a blank 50x50 texture.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (query.Contains("/picture"))
            {
                result.Texture = new Texture2D(50, 50);
            }
            else if (query.StartsWith("/me/friends"))
            {
                result.ResultDictionary["data"] = new List<object>();
            }
            else if (query.StartsWith("/me"))
            {
                result.ResultDictionary["id"] = LocalUserId;
                result.ResultDictionary["name"] = LocalUserName;
            }
            else
            {
                result.Error = "Unknown query: " + query;
            }
            callback?.Invoke(result);
        }
    }
}
