/*
 * GetTypeInfo lets calls written against System.Type compile by returning the same Type.
 */
namespace System.Reflection
{
    internal static class CoreClrExtensions
    {
        public static System.Type GetTypeInfo(this System.Type type)
        {
            return type;
        }
    }
}
