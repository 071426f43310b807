/*
 * Sets a camera's vertical field of view so the target's renderer bounds, plus border margins, fit
 * within the ViewportMaxRect share of the screen. With AutoFOVFit set, this repeats every Update,
 * in the editor too.
 */
using UnityEngine;
using MeldeVex.Client;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    [ExecuteInEditMode]
    public class FOVAnchor : MonoBehaviour
    {
        public Transform Target;
        public Camera Cam;
        public float TargetWidthBorder = 1f;
        public float TargetHeightBorder;
        public Rect ViewportMaxRect = new Rect(0,0,1,1);
        public bool AutoFOVFit;

        private void Update()
        {
            if (AutoFOVFit && Cam != null && Target != null)
            {
                FitFOV();
            }
        }

        public void FitFOV()
        {
            float targetTotalWidth = Target.GetComponent<Renderer>().bounds.size.x + TargetWidthBorder;
            float targetTotalHeight = Target.GetComponent<Renderer>().bounds.size.y + TargetHeightBorder;

            // Dividing by the viewport share enlarges the area needed: 4 units wide plus a border
            // of 1, in half the viewport width, needs 10 units.
            targetTotalWidth /= ViewportMaxRect.width;
            targetTotalHeight /= ViewportMaxRect.height;

            float targetHeightWorld = ScreenUtils.World.WidthToHeight(Cam, targetTotalWidth);
            // The larger of the width-derived height and the direct height wins, so both
            // dimensions fit.
            targetHeightWorld = Mathf.Max(targetHeightWorld, targetTotalHeight);

            float distance = Vector3.Distance(Cam.transform.position, Target.position);
            float fov = ScreenUtils.World.CalcFOVForHeight(targetHeightWorld, distance);
            Cam.fieldOfView = fov;
        }
    }
}
