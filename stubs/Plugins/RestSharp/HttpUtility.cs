// Stand-in for RestSharp.Contrib.HttpUtility (the old RestSharp copy of System.Web's HttpUtility):
// hands on to the framework's System.Web.HttpUtility.
using System.Collections.Specialized;

namespace RestSharp.Contrib
{
	public static class HttpUtility
	{
		public static NameValueCollection ParseQueryString(string query)
		{
			return System.Web.HttpUtility.ParseQueryString(query);
		}

		public static string UrlDecode(string str)
		{
			return System.Web.HttpUtility.UrlDecode(str);
		}
	}
}
