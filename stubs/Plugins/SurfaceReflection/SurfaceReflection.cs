// Stand-in for the surface reflection script (an outside Unity asset) on the show set: it keeps the layers it
// reflects and renders nothing.
using UnityEngine;

public class SurfaceReflection : MonoBehaviour
{
    public LayerMask m_ReflectLayers = -1;
}
