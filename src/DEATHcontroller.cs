/*
 * Hurts the player by hurtForPlayer through the main camera's HouseKeeping whenever the player
 * collides with this object.
 */
using UnityEngine;

public class DEATHcontroller : MonoBehaviour {

	public int hurtForPlayer;

	void Start () {
	
	}
	

	void Update () {
		
	}

	void OnCollisionEnter2D(Collision2D coll){
		if(coll.transform.tag == "Player"){
			Camera.main.GetComponent<HouseKeeping>().GetHurt(hurtForPlayer);
		}
	}
}
