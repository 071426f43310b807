/*
 * Protobuf-net contract with two maps keyed by user id: experience points as tag 1 and level as
 * tag 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common {
	[ProtoContract]
	[ProtobufGenericType (typeof(Response<>))]
	public class XpResponse {

		[ProtoMember (1)]
		public Dictionary<int, int> XpByUser { get; set; }
    	
		[ProtoMember (2)]
		public Dictionary<int, int> LevelByUser { get; set; }
	}
}
