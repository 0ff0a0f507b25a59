/*
 * Keeps the portal under the player's x position each frame. When the player enters, it moves the
 * player and the camera to the partner's y and keeps their x. sentAt is static and shared by every
 * portal, so after any teleport all portals wait half a second.
 */
using UnityEngine;

public class PortalController : MonoBehaviour {


	public Transform partner;
	public Transform player;
	static float sentAt;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	

	void Update () {
		transform.position = new Vector3(player.position.x, transform.position.y, 0);
	}

	void OnTriggerEnter2D(Collider2D coll){
		// No bounce back.
		if(coll.tag == "Player" && Time.time - sentAt > .5f){
			sentAt = Time.time;
			coll.transform.position = new Vector3(coll.transform.position.x, partner.position.y, 0);
			Camera.main.transform.position = new Vector3(coll.transform.position.x, partner.position.y, Camera.main.transform.position.z);
		}
	}
}
