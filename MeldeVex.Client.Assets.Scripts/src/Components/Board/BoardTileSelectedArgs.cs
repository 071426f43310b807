/*
 * Outcome of a board tile selection (selected, cancelled or aborted) plus the tap that produced
 * it, which is null when not supplied.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class BoardTileSelectedArgs
    {
        /// <summary>
        /// Values start at 1, so default(ResultType) matches no named member.
        /// </summary>
        public enum ResultType
        {
            Selected = 1,
            Cancelled = 2,
            Aborted = 3
        };

        public BoardTileSelectedArgs(ResultType resultType, BoardTileTappedArgs tappedArgs = null)
        {
            this.SelectionResult = resultType;
            this.TappedArgs = tappedArgs;
        }

        public ResultType SelectionResult { get; private set; }

        public BoardTileTappedArgs TappedArgs { get; private set; }
    }
}
