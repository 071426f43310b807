using System;
using System.Collections.Generic;

namespace TorneVik.Common
{
    /// <summary>
    /// Holds one service per type. A service registered for T is returned as is; otherwise a
    /// class with a parameterless constructor is created on first use and kept. An interface or
    /// abstract type that nobody registered gives null.
    /// </summary>
    public static class CommonServiceFactory
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            lock (_services)
            {
                object service;
                if (!_services.TryGetValue(typeof(T), out service))
                {
                    var type = typeof(T);
                    if (type.IsInterface || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        return null;
                    }
                    service = Activator.CreateInstance(type);
                    _services[type] = service;
                }
                return (T)service;
            }
        }

        public static void Register<T>(T service) where T : class
        {
            lock (_services)
            {
                _services[typeof(T)] = service;
            }
        }

        public static void Unregister<T>()
        {
            lock (_services)
            {
                _services.Remove(typeof(T));
            }
        }
    }
}
