/*
 * Request to submit a turn's commands for a game at a given version. Serialization goes through
 * TurnCreateRequestSurrogate, which converts the list of command arrays.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
	[ProtoContract]
	[ProtobufSurrogate(typeof(TurnCreateRequestSurrogate))]
	public class TurnCreateRequest : Request
	{
		/// <summary>
		/// Commands starts empty, and converting back from the surrogate keeps it empty when no
		/// commands were sent.
		/// </summary>
		public TurnCreateRequest()
		{
		    Commands = new List<string[]>();
		}

		[ProtoMember(1)]
		public string GameId { get; set; }
		
		[ProtoMember(2)]
		public int Version { get; set; }
		
		[ProtoMember(3)]
		public List<string[]> Commands { get; set; }
		
		[ProtoMember(4)]
		public bool IncrementalProgress { get; set; }
	}
}
