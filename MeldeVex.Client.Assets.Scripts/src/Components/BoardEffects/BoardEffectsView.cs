/*
 * Drives the board's inner and outer rim renderers. Serialized effect states are indexed by name
 * in Awake, and applying a state writes its inner and outer material settings onto each rim's own
 * material. Init gives both renderers instanced materials, which OnDestroy then destroys. Each
 * frame the current time is published as a global shader float, so any shader reading _CustomTime
 * animates in step.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.BoardEffects
{
    public class BoardEffectsView : MonoBehaviour
    {
        public const string ShaderTimeName = "_CustomTime";

        [SerializeField]
        private List<BoardEffectState> _boardEffectStates;
        [SerializeField]
        private Renderer _outerRimRenderer;
        [SerializeField]
        private Renderer _innerRimRenderer;
        
        public List<BoardEffectState> BoardEffectStates
        {
            get
            {
                return _boardEffectStates;
            }
            set
            {
                _boardEffectStates = value;
            }
        }
        
        /// <summary>
        /// Built once in Awake from BoardEffectStates, so states added to the list afterward are
        /// not found by name.
        /// </summary>
        private Dictionary<string, BoardEffectState> BoardEffectStateDictionary { get; set; }

        private bool Instanced { get; set; }

        public Renderer OuterRimRenderer
        {
            get
            {
                return _outerRimRenderer;
            }
        }
        public Renderer InnerRimRenderer
        {
            get
            {
                return _innerRimRenderer;
            }
        }

        public Material RimLightsMaterial
        {
            set
            {
                InnerRimRenderer.SafeSetMaterial(value);
                OuterRimRenderer.SafeSetMaterial(value);
            }
        }

        void Awake()
        {
            BoardEffectStateDictionary = new Dictionary<string, BoardEffectState>();
            foreach (var s in BoardEffectStates)
            {
                // Dictionary.Add throws on a duplicate or null key, so every state in the list
                // needs a distinct, non-null name.
                BoardEffectStateDictionary.Add(s.Name, s);
            }
        }

        public void Init()
        {
            InstanceMaterial(_innerRimRenderer);
            InstanceMaterial(_outerRimRenderer);
        }

        void InstanceMaterial(Renderer rend)
        {
            // Tells OnDestroy that instanced materials exist and must be destroyed.
            Instanced = true;

            // Reading Renderer.material gives the renderer its own copy of its shared material;
            // assigning it back keeps that copy, so state changes do not reach other renderers
            // using the shared asset.
            var mat = rend.material;

            rend.material = mat;
        }

        protected void OnDestroy()
        {
            // Runs only after Init; Unity does not free materials created through
            // Renderer.material when the object goes away, so they are destroyed here.
            if (Instanced)
            {
                if (_innerRimRenderer.material != null)
                {
                    DestroyImmediate(_innerRimRenderer.material);
                }

                if (_outerRimRenderer.material != null)
                {
                    DestroyImmediate(_outerRimRenderer.material);
                }
            }
        }

        void Update()
        {
            Shader.SetGlobalFloat(ShaderTimeName, Time.time);
        }

        public void ApplyBoardEffectState(string stateName)
        {
            var state = GetBoardEffectState(stateName);
            // An unknown name logs a warning with this object as context and leaves both materials
            // unchanged.
            if (state == null)
            {
                WoFDebug.LogWarning("Couldn't find state with name: " + stateName, gameObject);
                return;
            }
            ApplyBoardEffectState(state);
        }

        BoardEffectState GetBoardEffectState(string stateName)
        {
            BoardEffectState state;
            return BoardEffectStateDictionary.TryGetValue(stateName, out state) ? state : null;
        }

        public void ApplyBoardEffectState(BoardEffectState state)
        {
            // Writes into the renderers' own materials; state must be non-null, since it is
            // dereferenced without a check.
            state.InnerSettings.ApplySettings(_innerRimRenderer.material);
            state.OuterSettings.ApplySettings(_outerRimRenderer.material);
        }

        [Serializable]
        public class BoardEffectState
        {
            [SerializeField]
            private string _name;
            [SerializeField]
            private MaterialSettings _outtersettings;
            [SerializeField]
            private MaterialSettings _innerSettings;

            /// <summary>
            /// Gives a freshly created state a placeholder name and its own empty settings for both
            /// rims.
            /// </summary>
            public BoardEffectState()
            {
                Name = "New State";
                OuterSettings = new MaterialSettings();
                InnerSettings = new MaterialSettings();
            }

            public String Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }
            public MaterialSettings OuterSettings
            {
                get
                {
                    return _outtersettings;
                }
                set
                {
                    _outtersettings = value;
                }
            }
            public MaterialSettings InnerSettings
            {
                get
                {
                    return _innerSettings;
                }
                set
                {
                    _innerSettings = value;
                }
            }
        }
    }
}
