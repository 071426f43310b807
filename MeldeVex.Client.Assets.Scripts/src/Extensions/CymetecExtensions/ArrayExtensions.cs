/*
 * Bounds-checked array access: HasIndex is false for a null array or an index outside 0 to Length
 * minus one, and GetValueOrNull returns null then.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class ArrayExtensions
    {
        public static bool HasIndex<T>(this T[] array, int index)
        {
            return array != null && index >= 0 && index < array.Length;
        }

        public static T GetValueOrNull<T>(this T[] array, int unsafeIndex) where T : class
        {
            return array != null && array.HasIndex(unsafeIndex) ? array[unsafeIndex] : null;
        }
    }
}
