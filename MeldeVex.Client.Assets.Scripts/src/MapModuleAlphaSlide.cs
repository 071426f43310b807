/*
 * Each frame, places this object along local y at the parent material's _AlphaClip fraction of the
 * nearest BoxCollider's height. For example, 0.5 with a height of 4 gives y 2, with z fixed at
 * -0.1.
 */
using UnityEngine;

public class MapModuleAlphaSlide : MonoBehaviour {


	Transform parentSprite;
	private float parentAlphaClip;
	private float spriteSize;
	private float spriteMin;
	private float spriteMax;
	
	
	// Use this for initialization
	void Start () {
	parentSprite = transform.parent;
	
	BoxCollider parentCollider = gameObject.GetComponentInParent<BoxCollider>();
	
	spriteMin = 0f;
	spriteMax = parentCollider.size.y;	
	
	}
	
	// Update is called once per frame
	void Update () {
		parentAlphaClip = parentSprite.GetComponent<Renderer>().material.GetFloat("_AlphaClip");

		transform.localPosition = new Vector3(0,parentAlphaClip*spriteMax,-0.1f);

	
	}
}
