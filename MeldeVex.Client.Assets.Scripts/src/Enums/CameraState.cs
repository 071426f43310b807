/*
 * Camera states for the board, summary and bot solve views, plus None.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum CameraState
    {
        None,
        Board,
        Summary,
        BotSolve
    }
}
