/*
 * Alert categories: a normal alert or an error.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums.Alerts
{
    public enum AlertCategory
    {
        Normal,
        Error
    }
}
