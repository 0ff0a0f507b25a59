/*
 * Eases the camera toward the tagged player's x and y every frame and pins it at z of -10, in
 * front of the scene.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public float fSpeed;
	private Transform player;
	private Vector3 velocity = Vector3.zero;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update () {
		Vector3 pos = new Vector3(player.position.x, player.position.y, -10);
		transform.position = Vector3.SmoothDamp(transform.position, pos, ref velocity, fSpeed);
	}
}
