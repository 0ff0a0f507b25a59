/*
 * Grows the object's y scale from 0.1 by growRate each frame until it reaches 1, then shrinks it
 * by the same step. Because the step is per frame, timing depends on frame rate.
 */
using UnityEngine;

public class footThingController : MonoBehaviour {

	public float growRate;
	public bool growing;

	void Start () {
		transform.localScale = new Vector3(1, .1f, 0);
		growing = true;
	}

	void Update () {
		if(transform.localScale.y < 1.0f && growing){
			transform.localScale += new Vector3(0, growRate, 0);
		}else{
			growing = false;
		}
		if(transform.localScale.y >= 0.0f && !growing){
			transform.localScale -= new Vector3(0, growRate, 0);
		}else if(transform.localScale.y <= 0){
			Destroy(gameObject);
		}
		
	}
}
