/*
 * Extends ISerializer with string-based JSON methods: typed and generic deserializing, serializing
 * to a string, and parsing metadata into a dictionary.
 */
using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    public interface IJsonSerializer : ISerializer
    {
        object Deserialize( string json, Type type );

        T Deserialize<T>( string json );

        string SerializeToString( object obj );

        Dictionary<string, object> DeserializeMetadata( string metadata );
    }
}
