/*
 * Wire form of TurnCreateRequest. Its implicit conversions copy the game id, version and progress
 * flag in both directions. They also turn the list of command arrays into a dictionary keyed by
 * list position and back again, since protobuf-net does not encode a list of arrays directly.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    public class TurnCreateRequestSurrogate : Request
    {
        [ProtoMember(1)]
        public string GameId { get; set; }

        [ProtoMember(2)]
        public int Version { get; set; }

        /// <summary>
        /// Each key is the command's index in TurnCreateRequest.Commands.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<int, string[]> Commands { get; set; }

        [ProtoMember(4)]
        public bool IncrementalProgress { get; set; }

        [ProtoMember(5)]
        public List<Prize> TurnPrizes { get; set; }

        /// <summary>
        /// A null request maps to null. Commands are copied only when IsNullOrEmpty is false, so an
        /// empty list leaves Commands null here.
        /// </summary>
        public static implicit operator TurnCreateRequestSurrogate(TurnCreateRequest value)
        {
            if (value == null)
                return null;

            TurnCreateRequestSurrogate surrogate = 
                new TurnCreateRequestSurrogate
                {
                    GameId = value.GameId,
                    Version = value.Version,
                    IncrementalProgress = value.IncrementalProgress
                };

            if (!value.Commands.IsNullOrEmpty())
            {
                surrogate.Commands = new Dictionary<int, string[]>();
                for (int i = 0; i < value.Commands.Count; i++)
                {
                    surrogate.Commands[i] = value.Commands[i];
                }
            }

            return surrogate;
        }

        /// <summary>
        /// Builds an array sized to the dictionary count and places each value at its key. Keys
        /// outside 0 to Count-1 are dropped and unfilled slots stay null: keys 0 and 2 give a
        /// two-entry list with index 1 null.
        /// </summary>
        public static implicit operator TurnCreateRequest(TurnCreateRequestSurrogate surrogate)
        {
            TurnCreateRequest request =
                new TurnCreateRequest
                    {
                        GameId = surrogate.GameId,
                        Version = surrogate.Version,
                        IncrementalProgress = surrogate.IncrementalProgress
                    };

            if (!surrogate.Commands.IsNullOrEmpty())
            {
                var tempList = new string[surrogate.Commands.Count][];
                foreach (KeyValuePair<int, string[]> kvp in surrogate.Commands)
                {
                    if (kvp.Key >= 0 && kvp.Key < tempList.Length)
                        tempList[kvp.Key] = kvp.Value;
                }

                request.Commands = new List<string[]>(tempList);
            }
            
            return request;
        }
    }
}
