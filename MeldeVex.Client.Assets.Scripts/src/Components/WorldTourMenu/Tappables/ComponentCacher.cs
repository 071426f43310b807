/*
 * Keeps the component of type T found on a MonoBehaviour's object. The extension method creates
 * the cacher through a ref field on first call, so callers only declare a null field.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Tappables {
    public class ComponentCacher<T> where T : Component {
        private T _cache;

        public ComponentCacher(MonoBehaviour mono) {
            Mono = mono;
        }

        private MonoBehaviour Mono {
            get; set;
        }

        public T Component {
            get {
                // If no component is found, the cache stays null and the lookup repeats on the
                // next read.
                if (_cache == null) {
                    _cache = Mono.GetComponent<T>();
                }
                return _cache;
            }
        }
    }

    public static class ComponentCacherExtensions {
        public static T GetCachedComponent<T>(this MonoBehaviour mono, ref ComponentCacher<T> componentCacher) where T : Component {
            if (componentCacher == null) {
                componentCacher = new ComponentCacher<T>(mono);
            }
            return componentCacher.Component;
        }
    }
}
