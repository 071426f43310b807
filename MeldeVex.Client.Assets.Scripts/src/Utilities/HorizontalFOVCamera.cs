/*
 * Holds the camera's horizontal field of view at _fov by converting it every frame, in edit mode
 * too, into the vertical fieldOfView that Camera uses. This way aspect changes alter only the
 * vertical extent.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    [RequireComponent(typeof(Camera))]
    [ExecuteInEditMode]
    public class HorizontalFOVCamera : MonoBehaviour
    {
        [SerializeField] [Range(1, 179f)] float _fov = 45;

        void Awake()
        {
            SetCameraFOV();
        }

        void Update()
        {
            SetCameraFOV();
        }

        void SetCameraFOV()
        {
            var cam = GetComponent<Camera>();
            // At 1920×1080 and 45°: tan(22.5°)=0.414, times 1080/1920 = 0.233, atan = 13.1°,
            // doubled gives a vertical FOV of about 26.2°.
            GetComponent<Camera>().fieldOfView = 2f * Mathf.Atan(((float)cam.pixelHeight) / cam.pixelWidth * Mathf.Tan(_fov * Mathf.Deg2Rad * 0.5f)) * Mathf.Rad2Deg;
        }
    }
}
