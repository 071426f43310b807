/*
 * Instance asks CommonServiceFactory for T on every read.
 */
namespace TorneVik.Common
{
    public abstract class Singleton<T> where T : class, new()
    {
        public static T Instance
        {
            get { return CommonServiceFactory.GetService<T>(); }
        }
    }
}
