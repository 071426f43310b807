/*
 * Holds a serialized list of objects created ahead of time and exposes the latest instance through
 * a static property set in Awake. Lookups by name go through a filtered copy that drops entries
 * Unity has destroyed, while removal and cleanup act on the serialized list itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Preloader
{
    public class PreloadContainer : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _preloadedObjects = null;

        /// <summary>
        /// Set by whichever container ran Awake last.
        /// </summary>
        public static PreloadContainer Instance { get; private set; }

        /// <summary>
        /// Unity's overloaded null check treats destroyed objects as null, so they drop out; a new
        /// list is built on each read.
        /// </summary>
        private List<GameObject> PreloadedObjects
        {
            get
            {
                // Filter out any objects that Unity destroyed after a scene change
                return _preloadedObjects.Where(obj => obj != null).ToList();
            }
        }
        private void Awake()
        {
            Instance = this;
        }


        public List<GameObject> FindPreloadedObjectWithName(string viewName)
        {
            List<GameObject> preloadedObjects = PreloadedObjects;
            return GameObjectExtensions.FilterObjectsByName(preloadedObjects.ToArray<GameObject>(), viewName);
        }

        /// <summary>
        /// Removes only the first matching entry from the serialized list.
        /// </summary>
        public void RemovePreloadedObject (GameObject obj)
        {
            _preloadedObjects.Remove(obj);
        }

        /// <summary>
        /// Destroys each entry still alive, then empties the list so later lookups find nothing.
        /// </summary>
        public void CleanupAllPreloadedObjects()
        {
            foreach (GameObject preloadedObject in _preloadedObjects)
            {
                if (preloadedObject != null)
                {
                    Destroy(preloadedObject);
                }
            }
            _preloadedObjects.Clear();
        }
    }
}
