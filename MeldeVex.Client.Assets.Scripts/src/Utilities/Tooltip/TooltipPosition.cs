/*
 * Sides where a tooltip can sit, with Top as the zero default.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities.Tooltip {
  public enum TooltipPosition {
    Top,
    Bottom,
    Left,
    Right
  }
}
