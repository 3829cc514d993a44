/*
 * Each frame after updates, places this UI element at its parent's position times
 * _positionMultiplier, optionally logging that position.
 */
using UnityEngine;

public class UIParalax : MonoBehaviour {
	public float _positionMultiplier;
	public bool _debug;

	// Use this for initialization
	void Start () {
		
	}
	
	void LateUpdate() {
		RectTransform rect = transform as RectTransform;
		rect.position = transform.parent.transform.position * _positionMultiplier;

		if(_debug) {
			Debug.Log(transform.parent.transform.position);
		}
	}
}
