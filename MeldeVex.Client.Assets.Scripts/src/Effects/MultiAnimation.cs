/*
 * Holds three lists of UIAnimation, one each for the intro, idle and outro phases, and plays a
 * whole list at once through collection extension methods. PlayAll chains the phases by passing
 * each next phase as the completion of the one before. A null list skips its phase and never calls
 * onComplete, so a PlayAll chain stops there.
 */
using UnityEngine;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace  MeldeVex.Client.Assets.Scripts.Effects
{
    // Responsible for handling batch of animations between Intro, Idle and Outro.

    public class MultiAnimation : MonoBehaviour
    {
        [SerializeField] private string _name;

        [SerializeField]
        private List<UIAnimation> _intros;
        [SerializeField]
        private List<UIAnimation> _outros;
        [SerializeField]
        private List<UIAnimation> _idles;

        public List<UIAnimation> Intros
        {
            get { return _intros; }
        }

        public List<UIAnimation> Outros
        {
            get { return _outros; }
        }


        public List<UIAnimation> Idles
        {
            get { return _idles; }
        }

        [EditorButton]
        public virtual void PlayIntro()
        {
            PlayIntro(null);
        }

        public virtual void PlayIntro(System.Action onComplete)
        {
            if (Intros != null)
            {
                Intros.PlayAllIntros(onComplete);
            }
        }

        [EditorButton]
        public virtual void PlayOutro()
        {
            PlayOutro(null);
        }

        public virtual void PlayOutro(System.Action onComplete)
        {
            if (Outros != null)
            {
                Outros.PlayAllOutros(onComplete);
            }
        }

        [EditorButton]
        public virtual void PlayIdle()
        {
            PlayIdle(null);
        }

        /// <summary>
        /// Without a completion the idles loop. With one they run through once so the completion
        /// can fire.
        /// </summary>
        public virtual void PlayIdle(System.Action onComplete)
        {            
            if (Idles != null)
            {
                if (onComplete == null)
                {
                    Idles.PlayAllIdlesLoop();
                }
                else
                {
                    Idles.PlayAllIdles(onComplete);
                }
            }
        }

        [EditorButton]
        public virtual void PlayAll()
        {
            PlayAll(null);
        }

        public virtual void PlayAll(System.Action onComplete)
        {
            // The lambda passed to PlayIdle is never null, so PlayAll always uses the single idle
            // run and never the loop.
            PlayIntro(()=>
            {
                PlayIdle(()=>
                {
                    PlayOutro(onComplete);
                });
            });
        }        

    }
}
