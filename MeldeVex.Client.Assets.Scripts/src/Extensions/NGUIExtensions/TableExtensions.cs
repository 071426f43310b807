/*
 * Calls Reposition on a UITable only when the table reference is not null.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class TableExtensions
    {
        public static void SafeReposition(this UITable table)
        {
            if (table != null)
            {
                table.Reposition();
            }
        }
    }
}
