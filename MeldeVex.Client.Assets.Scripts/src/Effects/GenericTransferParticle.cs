/*
 * Moves the object between two points, using an animation as the progress source. Each LateUpdate
 * reads the local z of AnimatedParticle and places the object at FromPos plus (ToPos - FromPos)
 * times that value. AnimateIcon sets the endpoints and plays _singleAnimation, and when it ends it
 * can destroy the object and then runs the caller's action.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace  MeldeVex.Client.Assets.Scripts.Effects
{ 
    public class GenericTransferParticle : MonoBehaviour
    {
        protected Vector3 FromPos { get; set; }
        protected Vector3 ToPos { get; set; }

        [SerializeField] protected Transform AnimatedParticle;
        [SerializeField] protected SingleAnimation _singleAnimation;

        private bool _destroyOnFinish = true;
        private bool _allowTransfer = true;

        public bool DestroyOnFinish
        {
			get
			{
				return _destroyOnFinish;
			}
			
			set
			{
				_destroyOnFinish = value;
			}
        }

        protected bool AllowTransfer
        {
            get
            {
                return _allowTransfer;
            }

            set
            {
                _allowTransfer = value;
            }
        }

        public void Init(Transform graphicalElement)
        {
            // Parenting under AnimatedParticle makes the element follow the animated child.
            graphicalElement.parent = AnimatedParticle;
        }

        protected void AnimateIcon(Vector3? fromPos, Vector3 toPos, Action animationFinishedCallback = null)
        {
            FromPos = fromPos ?? transform.position;

            ToPos = toPos;

            WoFDebug.Log(string.Format("Animating from {0} to {1}", FromPos, ToPos));            

            transform.position = FromPos;
            _singleAnimation.Play(()=>
            {
                if(DestroyOnFinish)
                {
                    Destroy(gameObject);
                }

                animationFinishedCallback.SafeCall();
            });
        }

        private void LateUpdate()
        {
            if (!AllowTransfer)
            {
                return;
            }

            var zValue = AnimatedParticle.localPosition.z;

            var stepPos = ToPos - FromPos;

            // For example, z 0.5 from (0,0,0) to (4,2,0) gives (2,1,0), and values outside 0 to 1
            // go past the endpoints. Until AnimateIcon runs both endpoints are zero, which holds
            // the object at the world origin.
            transform.position = FromPos + stepPos * zValue;
        }
    }
}
