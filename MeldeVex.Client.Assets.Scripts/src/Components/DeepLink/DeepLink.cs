/*
 * Holds a link's Uri with its scheme, host and path, plus a map from query parameter names to
 * flags. Only the Uri constructor fills the Uri parts; the other two leave them null. The
 * parameterless constructor starts with an empty map, and the other constructors store the given
 * map as is.
 */
using System;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.DeepLink
{
    public class DeepLink
    {
        public DeepLink(Uri uri, Dictionary<string, bool> queryParameters)
        {
            Uri = uri;
            Scheme = uri.Scheme;
            Host = uri.Host;
            AbsolutePath = uri.AbsolutePath;
            QueryParameters = queryParameters;
        }

        public DeepLink(Dictionary<string, bool> queryParameters)
        {
            QueryParameters = queryParameters;
        }

        public DeepLink()
        {
            QueryParameters = new Dictionary<string, bool>();
        }

        public Uri Uri { get; private set; }
        public string Scheme { get; private set; }
        public string Host { get; private set; }
        public string AbsolutePath { get; private set; }
        public Dictionary<string, bool> QueryParameters { get; private set; }
    }
}
