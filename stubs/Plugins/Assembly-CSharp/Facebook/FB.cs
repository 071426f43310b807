// Stand-in for Facebook.Unity (the Facebook SDK for Unity). No Facebook is reached: logging in signs in a local
// stand-in user with the permissions asked for, and Graph calls are answered from that user (profile fields,
// granted permissions, no picture, no app requests, no app links). Dialogs (app requests, feed shares) have no one
// to send to and come back cancelled. It sits in the game's assembly because FB.API takes the game's HttpMethod.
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
		private const string UserId = "100000000000001";

		private static readonly Dictionary<string, object> User = new Dictionary<string, object>
		{
			{ "id", UserId },
			{ "name", "Stand-in Player" },
			{ "first_name", "Stand-in" },
			{ "last_name", "Player" },
			{ "email", "standin.player@localhost" },
			{ "gender", "unknown" },
			{ "age_range", new Dictionary<string, object> { { "min", 21L } } },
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
			var result = new Result(Graph(query, method.ToString().ToUpperInvariant()));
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

		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var current = AccessToken.CurrentAccessToken;
			var granted = new[] { "public_profile" }
				.Concat(current == null ? Enumerable.Empty<string>() : current.Permissions)
				.Concat(permissions ?? Enumerable.Empty<string>())
				.Distinct().ToList();
			var token = current != null ? current.TokenString : "standin-" + Guid.NewGuid().ToString("N");
			AccessToken.CurrentAccessToken = new AccessToken(token, UserId, granted);
			var answer = new Dictionary<string, object>
			{
				{ "access_token", token },
				{ "user_id", UserId },
				{ "granted_permissions", string.Join(",", granted.ToArray()) },
			};
			if (callback != null) callback(new Result(answer));
		}

		/// <summary>Answers a Graph query ("/me?fields=a,b", "/me/permissions", an id, …) from the stand-in user.</summary>
		private static Dictionary<string, object> Graph(string query, string method)
		{
			if (!IsLoggedIn)
			{
				return Error("An active access token must be used to query information about the current user.");
			}

			var parts = (query ?? string.Empty).Split(new[] { '?' }, 2);
			var path = parts[0].Trim('/').Split('/');
			var fields = parts.Length > 1
				? parts[1].Split('&').Where(p => p.StartsWith("fields=")).SelectMany(p => p.Substring(7).Split(',')).ToList()
				: new List<string>();
			var node = path[0] == "me" ? UserId : path[0];
			var edge = path.Length > 1 ? path[1] : null;

			if (node == UserId && method == "GET")
			{
				switch (edge)
				{
					case null:
						var wanted = fields.Count > 0 ? fields : new List<string> { "id", "name" };
						return User.Where(p => p.Key == "id" || wanted.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
					case "permissions":
						return Data(AccessToken.CurrentAccessToken.Permissions
							.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }));
					case "picture":
						return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "is_silhouette", true } } } };
					case "apprequests":
					case "friends":
						return Data(Enumerable.Empty<object>());
				}
			}
			if (node == "app" && edge == "app_link_hosts" && method == "GET")
			{
				return Data(Enumerable.Empty<object>());
			}
			return Error("(#803) Some of the aliases you requested do not exist: " + path[0]);
		}

		private static Dictionary<string, object> Data(IEnumerable<object> items)
		{
			return new Dictionary<string, object> { { "data", items.ToList() } };
		}

		private static Dictionary<string, object> Error(string message)
		{
			return new Dictionary<string, object>
			{
				{ "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", 100L } } },
			};
		}

		private class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult
		{
			public Result(Dictionary<string, object> answer)
			{
				ResultDictionary = answer;
				RawResult = MiniJSON.Json.Serialize(answer);
				object error;
				if (answer.TryGetValue("error", out error))
				{
					Error = (string)((Dictionary<string, object>)error)["message"];
				}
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
