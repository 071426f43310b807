/*
 * A text element exposes its shared material, rebuilds for a canvas update stage and reports its
 * instance id.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{    
    public interface ITextElement
    {
        Material sharedMaterial { get; }

        void Rebuild(CanvasUpdate update);

        int GetInstanceID();
    }        
}
