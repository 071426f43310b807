using ProtoBuf;

namespace TorneVik.Common {
    [JsonNumeric]
    [ProtoContract]
    public enum Platform {
        /// <summary>
        /// Values have gaps and large sentinels; never renumber them, as analytics stores them.
        /// </summary>
        [ProtoEnum]
        Unknown                = 0,
        [ProtoEnum]
        iOS                    = 1,
        [ProtoEnum]
        Android                = 2,
        [ProtoEnum]
        Blackberry             = 3,
        [ProtoEnum]
        WindowsPhone           = 4,
        [ProtoEnum]
        WindowsCE              = 5,
        [ProtoEnum]
        SymbianOS              = 6,
        [ProtoEnum]
        NokiaOS                = 7,
        [ProtoEnum]
        WebOS                  = 8,
        [ProtoEnum]
        Meego                  = 9,
        [ProtoEnum]
        Bada                   = 10,
        [ProtoEnum]
        Windows                = 11,
        [ProtoEnum]
        Mac                    = 12,
        [ProtoEnum]
        Other                  = 13,
        [ProtoEnum]
        Linux                  = 16,
        [ProtoEnum]
        Facebook               = 17,
        /// <summary>
        /// Server and All use far-out values so they never clash with device platforms added later.
        /// </summary>
        [ProtoEnum]
        
        // not sure why we include device platforms in here, and there's no where in client using this 
        // it only ends up in some analytics endpoints
        // we're going to remain consistent and add another enum for SSO platforms, which will be used in place of this enum when interacting with SSO in v59

        Server                  = 100,
        /// <summary>
        /// All marks every platform at once, not one device.
        /// </summary>
        [ProtoEnum]
        All                     = 999999
    }
}
