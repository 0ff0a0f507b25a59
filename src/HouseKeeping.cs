/*
 * Tracks player health, the on-screen number, sounds and death. From Start, health drops by one
 * each second. Pickups add health up to maxHealth, and hazards subtract it unless a cooldown is
 * running. When health falls below zero, it is clamped to zero and Die runs once: body parts
 * scatter, the end screen shows, and the scene reloads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HouseKeeping : MonoBehaviour {
	
	public int health;
	public int maxHealth;
	public float cooldownTime;
	public float bForce;
	public Text healthText;
	public bool canGetHurt;
	public bool dead;
	public Movement playerMove;
	public ParticleSystem myPart;
	public Animator myAnim;
	public GameObject[] bodyParts;

	public AudioClip hurtSound;
	public AudioClip deathSound;
	public AudioClip pickUpSound;

	public GameObject endScreen;
	AudioSource myAudSor;

	void Start () {
		healthText.text = health.ToString();
		playerMove = GameObject.FindGameObjectWithTag("Player").GetComponent<Movement>();
		myAudSor = GetComponent<AudioSource>();
		canGetHurt = true;
		myPart.Stop();
		StartCoroutine("LoseHealth");
	}
	

	void Update () {

	}

	public void GetHealth(int incomingHealth){
		myAudSor.clip = pickUpSound;
		myAudSor.Play();
		health += incomingHealth;
		if(health > maxHealth){
			health = maxHealth;
		}
		healthText.text = health.ToString();
	}

	public void GetHurt(int incomingLoss){
		// canGetHurt is cleared here and set again by Cooldown after cooldownTime seconds, so hits
		// inside that window are ignored.
		if(canGetHurt){
			myAudSor.clip = hurtSound;
			myAudSor.Play();
			canGetHurt = false;
			health -= incomingLoss;
			// Death needs health below zero, so landing exactly on 0 leaves the player alive until
			// the next loss; the dead flag keeps Die from starting twice.
			if(health < 0){
				health = 0;
				if(!dead){
					dead = true;
					StartCoroutine("Die");
				}
			}
			healthText.text = health.ToString();
			// Each accepted hit also bounces the player upward through Movement.Jump.
			playerMove.Jump();
			StartCoroutine("Hurt");
			StartCoroutine("Cooldown");
		}
	}


	IEnumerator Hurt(){
		myPart.Play();
		yield return new WaitForSeconds(.5f);
		myPart.Stop();
	}

	IEnumerator Die(){
		myPart.Play();
		myAnim.enabled = false;
		myAudSor.clip = deathSound;
		myAudSor.Play();
		foreach(GameObject bP in bodyParts){
			// Each part gets its own Rigidbody2D and an impulse whose components both lie in 0 to
			// 365, scaled by bForce, so parts fly up and to the right.
			bP.AddComponent<Rigidbody2D>();
			Vector2 randDir = new Vector2(Random.Range(0,366), Random.Range(0, 366));
			bP.GetComponent<Rigidbody2D>().AddForce(randDir * bForce, ForceMode2D.Impulse);
		}
		yield return new WaitForSeconds(1);
		healthText.enabled = false;
		endScreen.SetActive(true);
		yield return new WaitForSeconds(2);
		// The current scene reloads three seconds after Die starts.
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Each tick restarts the coroutine, so the drain keeps running, including after death until
	/// the reload.
	/// </summary>
	IEnumerator LoseHealth(){
		yield return new WaitForSeconds(1);
		health --;
		if(health < 0){
			health = 0;
			if(!dead){
				dead = true;
				StartCoroutine("Die");
			}
		}
		healthText.text = health.ToString();
		StartCoroutine("LoseHealth");
	}


	IEnumerator Cooldown(){
		yield return new WaitForSeconds(cooldownTime);
		canGetHurt = true;
	}
}
