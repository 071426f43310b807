/*
 * Places decoration anchors around the screen edges of a 3D world tour map and fills them from a
 * decoration prefab loaded out of an asset bundle. InitCornersFromCamera casts rays through the
 * four viewport corners onto a plane through this object that faces the camera, then moves the
 * four corner anchors and four edge-midpoint anchors to the hit points. LoadPrefab asks
 * AssetService for the package's prefab, and OnPrefabLoaded empties every anchor, instantiates the
 * prefab and moves each of its named children under the matching anchor. The two paths share only
 * the anchor transforms, so they can run in either order.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.Asset;

    using TorneVik.Common;

    public class WorldTourEffectLayer3D : MonoBehaviour
    {
        /// <summary>
        /// Joined with the package name in LoadPrefab, so a package "desert" is requested as
        /// "worldtourdecor/desert".
        /// </summary>
        private static string AssetBundleCollectionPrefix = "worldtourdecor";

        private static string AssetBundleName = "MapDecoration";

        private static string MapDecorationAssetName = "MapDecoration";

        /// <summary>
        /// Nine anchors assigned in the inspector; the eight edge and corner anchors are moved by
        /// InitCornersFromCamera, while _center keeps its inspector position and only receives
        /// decoration.
        /// </summary>
        [SerializeField]
        private Transform _topLeft;
        [SerializeField]
        private Transform _topRight;
        [SerializeField]
        private Transform _bottomLeft;
        [SerializeField]
        private Transform _bottomRight;
        [SerializeField]
        private Transform _top;
        [SerializeField]
        private Transform _bottom;
        [SerializeField]
        private Transform _left;
        [SerializeField]
        private Transform _right;
        [SerializeField]
        private Transform _center;
        
        public void InitCornersFromCamera(Camera camera)
        {
            // Viewport coordinates run from 0 to 1 with (0,0) at bottom-left, so (0,1) is the
            // top-left corner of the view.
            Ray topLeftRay = camera.ViewportPointToRay(new Vector3(0, 1, 0));
            Ray bottomLeftRay = camera.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray topRightRay = camera.ViewportPointToRay(new Vector3(1, 1, 0));
            Ray bottomRightRay = camera.ViewportPointToRay(new Vector3(1, 0, 0));
            
            // The plane's normal is the camera's world forward axis and it passes through this
            // object, so the four hits frame exactly what the camera sees at this object's depth.
            Plane projectionPlane = new Plane(camera.transform.localToWorldMatrix.MultiplyVector(Vector3.forward), transform.position);
            
            // Hits are converted into this object's local space because the anchors are positioned
            // through localPosition below.
            Vector3 topLeftPoint = transform.worldToLocalMatrix.MultiplyPoint(GetPointInPlaneIntersection(topLeftRay, projectionPlane));
            Vector3 topRightPoint = transform.worldToLocalMatrix.MultiplyPoint(GetPointInPlaneIntersection(topRightRay, projectionPlane));
            Vector3 bottomLeftPoint = transform.worldToLocalMatrix.MultiplyPoint(GetPointInPlaneIntersection(bottomLeftRay, projectionPlane));
            Vector3 bottomRightPoint = transform.worldToLocalMatrix.MultiplyPoint(GetPointInPlaneIntersection(bottomRightRay, projectionPlane));

            // Each edge anchor sits halfway between its two corners, e.g. corners at local (4,3,0)
            // and (4,-3,0) put the right anchor at (4,0,0).
            Vector3 rightPoint = Vector3.Lerp(topRightPoint, bottomRightPoint, 0.5f);
            Vector3 bottomPoint = Vector3.Lerp(bottomLeftPoint, bottomRightPoint, 0.5f);
            Vector3 leftPoint = Vector3.Lerp(topLeftPoint, bottomLeftPoint, 0.5f);
            Vector3 topPoint = Vector3.Lerp(topLeftPoint, topRightPoint, 0.5f);

            _topLeft.transform.localPosition = topLeftPoint;
            _topRight.transform.localPosition = topRightPoint;
            _bottomLeft.transform.localPosition = bottomLeftPoint;
            _bottomRight.transform.localPosition = bottomRightPoint;
            _top.transform.localPosition = topPoint;
            _bottom.transform.localPosition = bottomPoint;
            _left.transform.localPosition = leftPoint;
            _right.transform.localPosition = rightPoint;
        }
        
        public void LoadPrefab(string decorPackageName)
        {
            // A null or empty package name leaves the current decoration in place and requests
            // nothing.
            if (decorPackageName.IsNullOrEmpty())
            {
                return;
            }
            Singleton<AssetService>.Instance.GetBundleAsset<GameObject>(
                string.Format("{0}/{1}", AssetBundleCollectionPrefix, decorPackageName),
                AssetBundleName,
                MapDecorationAssetName,
                OnPrefabLoaded);  
        }

        private void AddElementAsChild(Transform prefabInstance, Transform parent, string childName)
        {
            // Transform.Find with a plain name searches only direct children of the prefab
            // instance root.
            Transform child = prefabInstance.Find(childName);
            // A prefab without a child of this name simply leaves that anchor empty.
            if (child != null)
            {
                child.parent = parent;
                child.ResetLocalTransform(true, true, true);
            }
        }
        
        /// <summary>
        /// When Plane.Raycast reports no hit, such as a ray parallel to the plane, the world origin
        /// is returned, and InitCornersFromCamera then places that anchor at the origin's local
        /// position.
        /// </summary>
        public Vector3 GetPointInPlaneIntersection(Ray ray, Plane plane)
        {
            float distance;
            if (plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }
            
            return Vector3.zero;
        }

        private void OnPrefabLoaded(GameObject asset)
        {
            // Returns without change if this component is invalid or destroyed by the time the
            // bundle callback arrives.
            if (this.IsInvalidOrDestroyed())
            {
                return;
            }
            if (asset == null)
            {
                return;
            }

            // Old decoration is cleared from all nine anchors first so that a new package replaces
            // rather than stacks on a previous one.
            _topLeft.DestroyAllChildren();
            _topRight.DestroyAllChildren();
            _bottomLeft.DestroyAllChildren();
            _bottomRight.DestroyAllChildren();
            _top.DestroyAllChildren();
            _bottom.DestroyAllChildren();
            _left.DestroyAllChildren();
            _right.DestroyAllChildren();
            _center.DestroyAllChildren();
            
            GameObject assetInst = Instantiate(asset);
            AddElementAsChild(assetInst.transform, _topLeft, "TopLeft");
            AddElementAsChild(assetInst.transform, _topRight, "TopRight");
            AddElementAsChild(assetInst.transform, _bottomLeft, "BottomLeft");
            AddElementAsChild(assetInst.transform, _bottomRight, "BottomRight");
            AddElementAsChild(assetInst.transform, _top, "Top");
            AddElementAsChild(assetInst.transform, _bottom, "Bottom");
            AddElementAsChild(assetInst.transform, _left, "Left");
            AddElementAsChild(assetInst.transform, _right, "Right");
            AddElementAsChild(assetInst.transform, _center, "Center");
            
            // Runs after every named child has been moved out, so destroying the instance root
            // removes only what the anchors did not take.
            Destroy(assetInst);
        }
    }
}
