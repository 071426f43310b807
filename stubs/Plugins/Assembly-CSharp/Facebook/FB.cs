// Stand-in for Facebook.Unity (the Facebook SDK for Unity). No Facebook is reached: logging in signs in one local
// stand-in user, and the Graph calls the game makes are answered from that user (its profile, its permissions, no
// picture, no app requests, no app link hosts); anything else is answered with an error. Dialogs (app requests,
// feed shares) have no one to send to and come back cancelled. It sits in the game's assembly because FB.API takes
// the game's HttpMethod.
using System;
using System.Collections.Generic;
using System.Linq;
using TorneVik.Common;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }

		IDictionary<string, object> ResultDictionary { get; }

		string RawResult { get; }

		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string TargetUrl { get; }
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			Permissions = permissions.ToList();
		}

		public static AccessToken CurrentAccessToken { get; set; }

		public string TokenString { get; private set; }

		public string UserId { get; private set; }

		public IEnumerable<string> Permissions { get; private set; }
	}

	public static class FB
	{
		private const string UserId = "1000001";

		/// <summary>The stand-in user's profile, as the game asks for it.</summary>
		private static readonly Dictionary<string, object> User = new Dictionary<string, object>
		{
			{ "id", UserId },
			{ "name", "Stand-in Player" },
			{ "first_name", "Stand-in" },
			{ "last_name", "Player" },
			{ "email", "player@stand-in.local" },
			{ "gender", "" },
			{ "age_range", new Dictionary<string, object> { { "min", 18L } } },
		};

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete)
		{
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var result = new Result(method == HttpMethod.Get ? Graph(query) : Failure("the stand-in answers only reads"));
			if (callback != null) callback(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null) callback(Result.CancelledResult());
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null) callback(Result.CancelledResult());
		}

		/// <summary>The app was not opened from a link, so there is no target url.</summary>
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			if (callback != null) callback(new Result(new Dictionary<string, object>()));
		}

		/// <summary>Signs the stand-in user in, with the permissions it had and those asked for.</summary>
		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var had = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : Enumerable.Empty<string>();
			// The token is the same for the stand-in user on every device: the game's server finds the account linked to a
			// Facebook user by the token it is handed (a real one resolves the token to its user).
			var token = IsLoggedIn ? AccessToken.CurrentAccessToken.TokenString : "stand-in-token-" + UserId;
			AccessToken.CurrentAccessToken = new AccessToken(token, UserId, had.Concat(permissions ?? Enumerable.Empty<string>()).Distinct());
			if (callback != null) callback(new Result(new Dictionary<string, object> { { "access_token", token }, { "user_id", UserId } }));
		}

		/// <summary>Answers a read of the stand-in user ("/me?fields=…", "/me/permissions", "/me/apprequests", "/me/picture…")
		/// or of the app's link hosts.</summary>
		private static Dictionary<string, object> Graph(string query)
		{
			if (!IsLoggedIn) return Failure("not logged in");
			var parts = query.Split('?');
			var path = parts[0].Trim('/');
			var fields = parts.Length > 1 ? parts[1].Split('&').Where(p => p.StartsWith("fields=")).SelectMany(p => p.Substring(7).Split(',')).ToList() : new List<string>();
			if (path == "me" || path.StartsWith("me/")) path = UserId + path.Substring(2);

			if (path == UserId) return User.Where(p => fields.Count == 0 || p.Key == "id" || fields.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
			if (path == UserId + "/permissions")
				return Data(AccessToken.CurrentAccessToken.Permissions.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
			if (path == UserId + "/apprequests" || path == "app/app_link_hosts") return Data(Enumerable.Empty<object>());
			if (path == UserId + "/picture") return Failure("the stand-in user has no picture");
			return Failure("the stand-in knows nothing at " + path);
		}

		private static Dictionary<string, object> Data(IEnumerable<object> items)
		{
			return new Dictionary<string, object> { { "data", items.ToList() } };
		}

		private static Dictionary<string, object> Failure(string message)
		{
			return new Dictionary<string, object> { { "error", "Stand-in Facebook: " + message } };
		}

		private class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult
		{
			public Result(Dictionary<string, object> answer)
			{
				ResultDictionary = answer;
				RawResult = MiniJSON.Json.Serialize(answer);
				object error;
				if (answer.TryGetValue("error", out error)) Error = (string)error;
			}

			public static Result CancelledResult()
			{
				return new Result(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
			}

			public string Error { get; private set; }

			public IDictionary<string, object> ResultDictionary { get; private set; }

			public string RawResult { get; private set; }

			public bool Cancelled { get; private set; }

			public IEnumerable<string> To
			{
				get { return null; }
			}

			public string PostId
			{
				get { return null; }
			}

			public string TargetUrl
			{
				get { return null; }
			}
		}
	}
}
