/*
 * Protobuf-serialized turn holding an ordered list of actions; both constructors start from an
 * empty list, so actions can be appended without a null check.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Turn
{
    [ProtoContract]
    [WithTitle("Turn", true)]
    public class Turn
    {
        public Turn()
        {
            TurnActions = new List<TurnAction>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the list exists before the given
        /// actions are appended in order.
        /// </summary>
        public Turn(params TurnAction[] turnActions) : this()
        {
            AddTurnActions(turnActions);
        }

        public void AddTurnActions(params TurnAction[] turnActions)
        {
            TurnActions.AddRange(turnActions);
        }

        [ProtoMember(1)]
        [WithTitle("Turn Decisions", false)]
        public List<TurnAction> TurnActions { get; set; }
    }
}
