/*
 * Copies the serialized Value into the sibling UIProgressBar every late update, in edit mode too,
 * so animating Value moves the bar.
 */
using UnityEngine;

[RequireComponent(typeof(UIProgressBar))]
[ExecuteInEditMode]
public class AnimatedProgressBar : MonoBehaviour {
    [SerializeField] public float Value;

    private UIProgressBar _progressBar;

    private void OnEnable()
    {
        _progressBar = GetComponent<UIProgressBar>();
        LateUpdate();
    }


    private void LateUpdate()
    {
        _progressBar.value = Value;
    }
}
