using UnityEngine;

// Forces the camera's transparency sort mode to Orthographic.
[RequireComponent(typeof(Camera))]
public class ForceOrthographicSortMode : MonoBehaviour
{
    /// <summary>
    /// Set once in Start, so a later change to the camera's sort mode is not undone.
    /// </summary>
    public void Start()
    {
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
    }
}
