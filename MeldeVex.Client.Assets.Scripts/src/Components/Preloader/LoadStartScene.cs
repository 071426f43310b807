/*
 * Preloader step that logs preloader timing and initialises the thread manager. It then loads
 * either the tutorial scene or the start scene asynchronously and copies the load progress to a
 * slider each frame until the load is done.
 */
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Threading;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Preloader
{
    public class LoadStartScene : MonoBehaviour
    {
        /// <summary>
        /// Optional; when unassigned, the load still runs with no progress shown.
        /// </summary>
        [SerializeField]
        private UISlider _progressSlider;

        private bool Loading { get; set; }

        private void Start()
        {
            Singleton<TimingHelper>.Instance.LogPreloaderTime();

            StartCoroutine(Co_LoadMainScene());
        }

        private IEnumerator Co_LoadMainScene()
        {
            Singleton<ThreadManager>.Instance.Init();

            // Waits one frame after thread-manager initialisation before the scene load begins.
            yield return null;

            AsyncOperation loadOp = null;
            // InPreShowStatic selects the Tutorial scene; otherwise the Start scene is loaded.
            if(TutorialService.InPreShowStatic)
            {
                loadOp = Application.LoadLevelAsync("Tutorial");
            }
            else
            {
                loadOp = Application.LoadLevelAsync("Start");
            }

            if(loadOp != null)
            {
                while (!loadOp.isDone)
                {
                    if (_progressSlider != null)
                    {
                        // AsyncOperation.progress runs from 0 to 1, so the slider follows that
                        // range.
                        _progressSlider.value = loadOp.progress;
                    }

                    yield return null;
                }
            }
        }
    }
}
