/*
 * Static extension helpers for Unity and NGUI objects, grouped around three jobs: toggling
 * activity, placing and finding transforms, and filling UI widgets. The "Safe" variants do nothing
 * when the target is null under Unity's overloaded comparison, which also matches destroyed
 * objects. The widget setters pass through SetOrDeactivate, which checks a value, shows or hides
 * the widget to match, and assigns only when the value is valid. Instantiation reuses
 * InitTransform to place clones, and delayed work goes to CoEx with the calling MonoBehaviour as
 * the coroutine host.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{
    public static class GameObjectExtensions {
        /// <summary>
        /// Activating enables the object and plays the intro at once. Deactivating plays the outro
        /// and disables the object only from the outro's completion callback, so it stays visible
        /// while it animates. The return value is Intro.length or Outro.length, so callers can wait
        /// out the transition.
        /// </summary>
        public static float SetActiveAnimated(this GameObject gameObject, UIAnimation animation, bool active) {
            if (active) {
                gameObject.SetActive(true);
                animation.PlayIntro();
                return animation.Intro.length;
            } else {
                animation.PlayOutro(() => gameObject.SetActive(false));
                return animation.Outro.length;
            }
        }

        public static void Deactivate(this GameObject gameObject) {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Not an extension method; call it as GameObjectExtensions.Deactivate(a, b, c). Null
        /// entries are not skipped.
        /// </summary>
        public static void Deactivate(params GameObject[] gameObjects) {
            foreach (var gameObject in gameObjects) {
                gameObject.SetActive(false);
            }
        }

        public static void Deactivate(params MonoBehaviour[] monoBehaviours) {
            foreach (var monoBehaviour in monoBehaviours) {
                monoBehaviour.SafeSetActive(false);
            }
        }

        public static void Deactivate(this IEnumerable<GameObject> gameObjects) {
            foreach (var gameObject in gameObjects) {
                gameObject.SetActive(false);
            }
        }

        public static void Deactivate(this IEnumerable<MonoBehaviour> monoBehaviours) {
            foreach (var monoBehaviour in monoBehaviours) {
                monoBehaviour.SafeSetActive(false);
            }
        }

        public static void Activate(this GameObject gameObject) {
            gameObject.SetActive(true);
        }

        public static void Activate(params GameObject[] gameObjects) {
            foreach (var gameObject in gameObjects) {
                gameObject.SetActive(true);
            }
        }

        public static void Activate(this IEnumerable<GameObject> gameObjects) {
            foreach (var gameObject in gameObjects) {
                gameObject.SetActive(true);
            }
        }

        public static void Activate(params MonoBehaviour[] monoBehaviours) {
            foreach (var monoBehaviour in monoBehaviours) {
                monoBehaviour.SafeSetActive(true);
            }
        }

        public static void SafeDeactivate(this GameObject gameObject) {
            if (gameObject != null) {
                // Overload resolution picks the single-object extension Deactivate over the params
                // array form, because an exact match beats an expanded params call.
                Deactivate(gameObject);
            }
        }

        public static void SafeActivate(this GameObject gameObject) {
            if (gameObject != null) {
                Activate(gameObject);
            }
        }

        public static void SafeSetActive(this GameObject gameObject, bool active) {
            // SetActive is called only when activeSelf differs, so a null target or one already in
            // the requested state is left alone. activeSelf ignores parents, so a child under an
            // inactive parent still counts as active here.
            if (gameObject != null && gameObject.activeSelf != active) {
                gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Only direct children are touched, not grandchildren, and each goes through
        /// SafeSetActive.
        /// </summary>
        public static void SetChildrenActive(this Transform transform, bool active) {
            for (int i = 0; i < transform.childCount; i++) {
                var child = transform.GetChild(i);
                SafeSetActive(child.gameObject, active);
            }
        }

        public static void ReparentTransformPreserveLocal(this GameObject gameObject, Transform pareTransform)
        {
            var startingScale = gameObject.transform.localScale;
            var startingPosition = gameObject.transform.localPosition;
            var startingRotation = gameObject.transform.localRotation;

            // Assigning parent keeps the world pose, which rewrites the local values relative to
            // the new parent; the next three lines put the captured locals back. For example,
            // localPosition (1,0,0) under the old parent ends as (1,0,0) under the new parent.
            gameObject.transform.parent = pareTransform;
            gameObject.transform.localScale = startingScale;
            gameObject.transform.localPosition = startingPosition;
            gameObject.transform.localRotation = startingRotation;
        }

        public static void InitTransform(this GameObject gameObject, Transform pareTransform)
        {
            gameObject.transform.parent = pareTransform;
            gameObject.transform.ResetLocalTransform();
        }

        /// <summary>
        /// Gives the object the template's local scale, position and rotation under the new parent.
        /// InstantiateWithParent passes the original that the object was cloned from.
        /// </summary>
        public static void InitTransform(this GameObject gameObject, Transform pareTransform, GameObject spawnPrefabTemplate)
        {
            gameObject.transform.parent = pareTransform;
            gameObject.transform.localScale = spawnPrefabTemplate.transform.localScale;
            gameObject.transform.localPosition = spawnPrefabTemplate.transform.localPosition;
            gameObject.transform.localRotation = spawnPrefabTemplate.transform.localRotation;
        }

        public static void DestroyAllChildren(this Transform root)
        {
            // In play mode Destroy takes effect at the end of the frame, so childCount and the
            // child indices stay stable while this loop runs.
            for (int i = 0; i < root.childCount; ++i)
            {
                UnityEngine.Object.Destroy(root.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Checks root.Find on direct children first, then recurses depth-first into each child in
        /// index order. It returns the first match, or null when there is none. Transform.Find also
        /// accepts a slash-separated path.
        /// </summary>
        public static Transform FindRecursive(this Transform root, string name)
        {
            var transform = root.Find(name);
            if (transform != null) {
                return transform;
            }

            for (int i = 0; i < root.childCount; ++i) {
                var child = root.GetChild(i);
                transform = child.FindRecursive(name);
                if (transform != null) {
                    return transform;
                }
            }
            return null;
        }

        public static List<T> FindAllRecursiveInScene<T>(string name) where T : Component
        {
            // FindObjectsOfType searches all loaded scenes and, in this overload, skips inactive
            // objects, so disabled matches are never returned.
            var tObjects = UnityEngine.Object.FindObjectsOfType<T>();
            var filteredTObjects = FilterObjectsByName<T>(tObjects, name);

            return filteredTObjects;
        }

        public static List<T> FilterObjectsByName<T>(T[] objects, string name) where T : UnityEngine.Object
        {
            // Names are compared exactly and case-sensitively. When nothing matches, the result is
            // an empty list, not null.
            var filteredObjects = new List<T>(4);

            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i].name == name)
                {
                    filteredObjects.Add(objects[i]);
                }
            }

            return filteredObjects;
        }

        public static bool IsInvalidOrDestroyed(this Component component)
        {
            // Unity's == null is already true for destroyed components; the gameObject check also
            // covers a component whose object is gone.
            return component == null || component.gameObject == null;
        }

        public static void DestroyImmediatelyIfNeeded(this GameObject gameObject)
        {
            if (gameObject == null)
                return;

            // Deferred Destroy belongs to play mode. Editor-time calls, such as those from
            // ExecuteInEditMode scripts, need DestroyImmediate.
            if (Application.isPlaying) {
                UnityEngine.Object.Destroy(gameObject);
            } else {
                UnityEngine.Object.DestroyImmediate(gameObject);
            }
        }

        public static bool IsObjectRendererOrMaterialNull(this GameObject obj)
        {
            return obj == null || obj.GetComponent<Renderer>() == null || obj.GetComponent<Renderer>().material == null;
        }


        public static void ReloadUiTexture(this UITexture uiTexture, string path)
        {
            uiTexture.mainTexture = Resources.Load<Texture>(path);
        }

        /// <summary>
        /// Both InvokeAction overloads behave the same and differ only in argument order. Each
        /// waits for delay and then runs action through CoEx.WaitAndCallback, with this
        /// MonoBehaviour as the host.
        /// </summary>
        public static void InvokeAction(this MonoBehaviour mono, Action action, float delay) {
            CoEx.WaitAndCallback(mono, delay, action);
        }

        public static void InvokeAction(this MonoBehaviour mono, float delay, Action action) {
            CoEx.WaitAndCallback(mono, delay, action);
        }

        /// <summary>
        /// Shows exactly one of the three objects: "Diamonds" shows diamond, "Energy" shows ticket,
        /// and "Coins" shows dollar. Any other string, including a different letter case, logs an
        /// error and leaves all three unchanged.
        /// </summary>
        public static void ActivateCommodityObject(string commodity, GameObject dollar, GameObject ticket, GameObject diamond)
        {
            switch (commodity)
            {
                case "Diamonds":
                    diamond.gameObject.SetActive(true);
                    ticket.gameObject.SetActive(false);
                    dollar.gameObject.SetActive(false);
                    break;

                case "Energy":
                    diamond.gameObject.SetActive(false);
                    ticket.gameObject.SetActive(true);
                    dollar.gameObject.SetActive(false);
                    break;

                case "Coins":
                    diamond.gameObject.SetActive(false);
                    ticket.gameObject.SetActive(false);
                    dollar.gameObject.SetActive(true);
                    break;

                default:
                    WoFDebug.LogError("Commodity " + commodity + " not implemented/supported for UI on client");
                    break;
            }
        }

        public static void SafeSetText(this UILabel label, string value) {
            if (label != null) {
                label.text = value;
            }
        }

        /// <summary>
        /// A named method so it can be passed as the setAction delegate to SetOrDeactivate.
        /// </summary>
        public static void SetText(this UILabel label, string value) {
            label.text = value;
        }

        public static void SafeSetText(this TextMesh textMesh, string value)
        {
            if (textMesh != null)
            {
                textMesh.text = value;
            }
        }

        public static void SetSpriteName(this UISprite sprite, string name) {
            sprite.spriteName = name;
        }

        public static void SetSpriteAsset(this UI2DSprite sprite, Sprite asset)
        {
            sprite.sprite2D = asset;
        }

		/// Sets text or spritename on the element by calling validateFunc (which should check for empty) and then the setAction.
		/// Deactivates the GameObject if the validation fails.
        public static void SetOrDeactivate<T, U>(this T target, U value, Func<U, bool> validateFunc, Action<T, U> setAction) where T : MonoBehaviour {
            // A null or destroyed target returns here, before validateFunc runs.
            if (target == null) {
                return;
            }

            var validated = validateFunc(value);

            // Visibility follows validation: a valid value shows the widget and is then assigned,
            // while an invalid one hides the widget and keeps its previous content. For example,
            // SetTextOrDeactivate(label, "") hides the label and leaves its old text.
            target.gameObject.SafeSetActive(validated);
            if (validated) {
                setAction(target, value);
            }
        }

        public static void SetOrDeactivate<T>(this T target, string value, Action<T, string> setAction) where T:MonoBehaviour {
            // A string is valid when it is neither null nor empty; whitespace-only strings pass.
            target.SetOrDeactivate(value, v => !string.IsNullOrEmpty(v), setAction);
        }

        public static void SetTextOrDeactivate(this UILabel label, string value) {
            label.SetOrDeactivate<UILabel>(value, SetText);
        }

        public static void SafeSetTextOrDeactivate(this UILabel label, string value) {
            if (label != null) {
                label.SetOrDeactivate<UILabel>(value, SetText);
            }
        }

        public static void SafeSetSpriteOrDeactivate(this UISprite sprite, string name) {
            if (sprite != null) {
                sprite.SetOrDeactivate<UISprite>(name, SetSpriteName);
            }
        }

        public static void SafeSetSpriteOrDeactivate(this UISprite sprite, UIAtlas atlas, string name)
        {
            if (sprite != null) {
                // The atlas is assigned even when name is empty and the sprite ends up hidden.
                sprite.atlas = atlas;
                sprite.SetOrDeactivate<UISprite>(name, SetSpriteName);
            }
        }

        public static void SafeSetSpriteOrDeactivate(this UI2DSprite sprite, Sprite asset)
        {
            if (sprite != null)
            {
                // The value is valid when the Sprite asset is non-null under Unity's comparison; a
                // null asset hides the sprite.
                sprite.SetOrDeactivate<UI2DSprite, Sprite>(asset, (spriteAsset) =>
                {
                    return spriteAsset != null;
                },
                SetSpriteAsset);
            }
        }

        public static void SafeSetTexture(this UITexture uiTexture, Texture texture) {
            if (uiTexture != null) {
                uiTexture.mainTexture = texture;
            }
        }

        public static T InstantiateThis<T>(this T target) where T : Component {
            return UnityEngine.Object.Instantiate(target);
        }

        public static T InstantiateWithParent<T>(this T target, Transform parent, bool resetLocalTransform = false) where T : Component {
            // Instantiating a component clones its whole GameObject and returns the matching
            // component on the copy.
            var clone = UnityEngine.Object.Instantiate(target);
            if (clone == null) {
                return null;
            }

            // With reset, the clone takes the template's local pose under parent. Without it, the
            // parent setter keeps the clone's world pose and recomputes its local values.
            if (resetLocalTransform)
            {
                clone.gameObject.InitTransform(parent, target.gameObject);
            }
            else
            {
                clone.transform.parent = parent;
            }
            return clone;
        }

        /// <summary>
        /// UIEventListener.Get returns the listener on the object and adds one if it is missing.
        /// </summary>
        public static UIEventListener GetEventListener(this GameObject gameObject) {
            return UIEventListener.Get(gameObject);
        }

        public static void ChangeLayerRecursively(this GameObject target, int layer) {
            target.layer = layer;

            // Builds a mask holding only this layer's bit; for example, layer 8 gives 1 << 8 =
            // 256. Reflections and lights on the object then reflect or light only that layer.
            int layerMask = LayerMask.GetMask(LayerMask.LayerToName(layer));

            var reflections = target.GetComponents<SurfaceReflection>();
            foreach (var refl in reflections) {
                refl.m_ReflectLayers = layerMask;
            }

            var lights = target.GetComponents<Light>();
            foreach (var lite in lights) {
                lite.cullingMask = layerMask;
            }

            // Iterating a Transform yields its direct children, so the recursion covers the whole
            // hierarchy depth-first.
            foreach (Transform child in target.transform) {
                child.gameObject.ChangeLayerRecursively(layer);
            }
        }

        public static void SafeSetMaterial(this Renderer target, Material material) {
            if (target != null) {
                target.material = material;
            }
        }

        public static void AdjustWidgetDepths(this GameObject target, int amount)
        {
            // Includes the target itself and inactive descendants. Every depth shifts by amount,
            // which keeps their relative order; for example, depths 2 and 5 with amount 10 become
            // 12 and 15.
            var components = target.GetComponentsInChildren<UIWidget>(true);
            foreach (var uw in components) {
                uw.depth += amount;
            }
        }
    }
}
