using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Animatics
{
    /// <summary>
    /// A view's intro and outro made of tweens that play together, with the collections of its
    /// sub items (added at run time) playing alongside. The callback runs when the last of them
    /// ends; with nothing to play it runs at once.
    /// </summary>
    public class AnimaticCollection : MonoBehaviour, ISkippableIntroOutro
    {
        [SerializeField]
        private List<TweenAnimatic> _intros = new List<TweenAnimatic>();
        [SerializeField]
        private List<TweenAnimatic> _outros = new List<TweenAnimatic>();
        [SerializeField]
        private List<AnimaticCollection> _subCollections = new List<AnimaticCollection>();

        public void AddSubCollection(AnimaticCollection collection)
        {
            _subCollections.Add(collection);
        }

        public void PlayIntros(Action onComplete)
        {
            var actions = _intros.Select(tween => (Action<Action>) tween.Play)
                .Concat(_subCollections.Select(collection => (Action<Action>) collection.PlayIntros));
            CoEx.SingularCallback(onComplete, actions.ToList());
        }

        public void PlayOutros(Action onComplete)
        {
            var actions = _outros.Select(tween => (Action<Action>) tween.Play)
                .Concat(_subCollections.Select(collection => (Action<Action>) collection.PlayOutros));
            CoEx.SingularCallback(onComplete, actions.ToList());
        }

        public void PlayIntro(Action onComplete)
        {
            PlayIntros(onComplete);
        }

        public void PlayOutro(Action onComplete)
        {
            PlayOutros(onComplete);
        }

        public void SkipToEndIntro()
        {
            _intros.ForEach(tween => tween.JumpToEnd());
            _subCollections.ForEach(collection => collection.SkipToEndIntro());
        }

        public void SkipToEndOutro()
        {
            _outros.ForEach(tween => tween.JumpToEnd());
            _subCollections.ForEach(collection => collection.SkipToEndOutro());
        }
    }
}
