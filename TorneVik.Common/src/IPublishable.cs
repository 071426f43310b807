/*
 * Contract for objects that return a string identifier through GetPublishableId.
 */
namespace TorneVik.Common
{
    public interface IPublishable
    {
        string GetPublishableId();
    }
}
