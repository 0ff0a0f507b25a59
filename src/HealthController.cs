/*
 * A pickup that polls the player's distance every tenth of a second until the player is close
 * enough, then moves toward the player each frame. Touching the player adds amountOfHealth through
 * the camera's HouseKeeping and destroys the pickup.
 */
using UnityEngine;
using System.Collections;

public class HealthController : MonoBehaviour {

	public int amountOfHealth;
	public int maxHealth;
	public float range;

	public float speed;
	public Transform player;

	public bool foundPlayer;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").transform;
		StartCoroutine("CheckPlayerDist");
	}
	

	void Update () {
		if(foundPlayer){
			transform.position = Vector2.MoveTowards(transform.position, player.position, speed * Time.deltaTime);
		}
	}


	IEnumerator CheckPlayerDist(){
		// sqrMagnitude is the squared distance, so range works as a squared value: range 9 means
		// three units.
		float dist = (player.position - transform.position).sqrMagnitude;
		if(dist < range){
			foundPlayer = true;
			yield return null;
		}else{
			yield return new WaitForSeconds(.1f);
			// Polling restarts as a new coroutine instead of looping, and stops once the player
			// has been found.
			StartCoroutine("CheckPlayerDist");
		}
	}

	void OnCollisionEnter2D(Collision2D coll){
		if(coll.transform.tag == "Player"){
			Camera.main.GetComponent<HouseKeeping>().GetHealth(amountOfHealth);
			Destroy(gameObject);
		}
	}
}
