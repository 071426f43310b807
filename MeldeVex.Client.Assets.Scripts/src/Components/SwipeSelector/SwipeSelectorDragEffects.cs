/*
 * Holds the inspector-set speed at which SwipeSelector glides its drag object back to rest.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SwipeSelector {
	public class SwipeSelectorDragEffects : MonoBehaviour {
		[SerializeField] public float _returnVelocityMagnitude;

		public float ReturnVelocityMagnitude {
			get { return this._returnVelocityMagnitude; }
		}
	}
}
