/*
 * Empty component flagged to run in edit mode; it defines no behavior.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{
    [ExecuteInEditMode]
    public class TutorialPromptModelEditorHelper : MonoBehaviour
    {
    }
}
