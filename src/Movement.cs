/*
 * Player controller driven from Update. Each frame it probes the ground and both walls with circle
 * casts, then handles ground, double and wall jumps from the space key. It holds jump velocity for
 * up to jTime, slows wall slides, and sets horizontal speed from axis input. Landing resets the
 * jump flags and plays the land sound. Start gives the live and end-screen sprites a random skin
 * and clothing colour, and HouseKeeping calls Jump to bounce the player when hurt.
 */
using UnityEngine;

public class Movement : MonoBehaviour {

	public float mSpeed;
	public float jForce;
	public float jTime;
	public float timeOfJump;
	public float slideSpeed;
	public Vector3 distToGround;
	public bool canJump;
	public bool canDoubleJump;
	public bool grounded;
	public bool wasGrounded;
	public bool jumping;
	public bool rightSide;
	public bool leftSide;
	public bool onWall;
	public bool canWallJump;
	public bool wallJumping;
	public bool wallJumpWaitingForMove;
	public bool walled;
	public int wallNum;
	public Transform bodyParts;
	public SpriteRenderer[] myClothes;
	public SpriteRenderer myFace;
	public SpriteRenderer myEndFace;
	public SpriteRenderer[] myEndClothes;
	public Color[] skinColors;
	public Color[] clothingColors;
	public Rigidbody2D rigBod;
	public Animator myAnim;

	public AudioClip jumpSound;
	public AudioClip landSound;

	public AudioSource camAudSor;
	AudioSource myAudSor;

	void Start () {
		Color mySkin = skinColors[Random.Range(0, skinColors.Length)];

		myFace.color = mySkin;
		myEndFace.color = mySkin;

		Color myClothing = clothingColors[Random.Range(0, clothingColors.Length)];
		foreach(SpriteRenderer s in myClothes){
			s.color = myClothing;
		}
		foreach(SpriteRenderer s in myEndClothes){
			s.color = myClothing;
		}
		myAudSor = GetComponent<AudioSource>();
		camAudSor = Camera.main.GetComponent<AudioSource>();
		// The extents are half the collider's size; the three probes use them as radii and cast
		// lengths.
		distToGround = GetComponent<EdgeCollider2D>().bounds.extents;
		rigBod.interpolation = RigidbodyInterpolation2D.Interpolate;

	}


	void Update () {
		Move();
		if(!grounded)
			myAudSor.volume = Mathf.Abs(rigBod.velocity.y / 100);
		print(Mathf.Abs(rigBod.velocity.y / 100).ToString());
	}

	void Move(){
		grounded = CheckGround();
		rightSide = CheckRight();
		leftSide = CheckLeft();
		// wallNum points away from the touched wall: -1 at a right wall, +1 at a left wall. Left
		// wins when both touch, and the last value stays when neither does.
		if(rightSide){
			wallNum = -1;
		}
		if(leftSide){
			wallNum = 1;
		}
		// The checks run in order: ground jump, then double jump, then wall jump. Only one fires
		// per press.
		if(Input.GetKeyDown(KeyCode.Space)){
			if(canJump){
				rigBod.velocity = new Vector2(rigBod.velocity.x, jForce);
				camAudSor.clip = jumpSound;
				camAudSor.Play();
				myAnim.SetBool("jumpBool", true);
				timeOfJump = Time.time;
				jumping = true;
				canJump = false;
			}else if(!canJump && canDoubleJump){
				rigBod.velocity = new Vector2(rigBod.velocity.x, jForce);
				timeOfJump = Time.time;
				camAudSor.clip = jumpSound;
				camAudSor.Play();
				myAnim.SetBool("jumpBool", true);
				jumping = true;
				canDoubleJump = false;
				wallJumpWaitingForMove = false;
				wallJumping = false;
			}else if(canWallJump){
				rigBod.velocity = new Vector2(mSpeed * wallNum, jForce);
				timeOfJump = Time.time;
				wallJumping = true;
				wallJumpWaitingForMove = true;
				camAudSor.clip = jumpSound;
				camAudSor.Play();
				jumping = true;
				canDoubleJump = true;
				canWallJump = false;
			}
		}
		// Releasing space ends the held-jump boost early, so a short tap gives a lower jump.
		if(Input.GetKeyUp(KeyCode.Space) && jumping){
			jumping = false;
			wallJumping = false;
		}


		// wasGrounded makes this run once per landing; it is cleared whenever the player is
		// airborne.
		if(grounded && !wasGrounded){
			wasGrounded = true;
			canJump = true;
			canDoubleJump = true;
			wallJumping = false;
			wallJumpWaitingForMove = false;
			walled = false;
			canWallJump = false;
			myAudSor.clip = landSound;
			myAudSor.Play();
			myAnim.SetBool("jumpBool", false);
			myAnim.SetTrigger("Land");
		}
		if(!grounded){ wasGrounded = false;}

		if(jumping){
			// For jTime seconds after a jump, upward speed is held at jForce while space stays
			// down; for example, jTime 0.2 gives up to 0.2 s of steady rise.
			if(Time.time - timeOfJump < jTime){
				rigBod.velocity = new Vector2(rigBod.velocity.x, jForce);
			}else{
				wallJumping = false;
				walled = false;
			}
		}
		if(rightSide || leftSide){
			if(!grounded){
				// The slide clamp applies only when falling or still, so rising along a wall is
				// not slowed.
				if(rigBod.velocity.y <= 0){
					onWall = true;
					rigBod.velocity = new Vector2(rigBod.velocity.x, -slideSpeed);
				}
				// The first wall contact in the air swaps the ground and double jumps for a single
				// wall jump.
				if(!walled && !canWallJump){
					walled = true;
					canWallJump = true;
					canJump = false;
					canDoubleJump = false;
					wallJumping = false;
					wallJumpWaitingForMove = false;
				}
			}else{
				canWallJump = false;
				walled = false;
				onWall = false;
			}
		}else{
			canWallJump = false;
			walled = false;
			onWall = false;
		}

		// Axis input sets horizontal speed, except after a wall jump. While wallJumping, the
		// push-off speed is held. After that, the velocity is left alone until the axis passes 0.3
		// in either direction.
		if(!wallJumping){
			if(!wallJumpWaitingForMove){
				rigBod.velocity = new Vector2(Input.GetAxis("Horizontal") * mSpeed, rigBod.velocity.y);
			}
			if(wallJumpWaitingForMove){
				if(Input.GetAxis("Horizontal") > 0.3f || Input.GetAxis("Horizontal") < -0.3f){
					wallJumpWaitingForMove = false;
				}
			}
		}else if(wallJumpWaitingForMove){
				rigBod.velocity = new Vector2(mSpeed * wallNum, rigBod.velocity.y);
		}
		
		
		// Facing flips by negating bodyParts' x scale, and animation speed follows the axis
		// magnitude.
		if(Input.GetAxis("Horizontal") * mSpeed > 0){
			bodyParts.localScale = new Vector3(1.111111f, 1.111111f, 0);
			myAnim.SetFloat("running", 1);
			if(grounded){
				myAnim.SetBool("InAir", false);
			}
			myAnim.speed = Mathf.Abs(Input.GetAxis("Horizontal"));
		}else if(Input.GetAxis("Horizontal") * mSpeed < 0){
			bodyParts.localScale = new Vector3(-1.111111f, 1.111111f, 0);
			myAnim.SetFloat("running", 1);
			if(grounded){
				myAnim.SetBool("InAir", false);
			}
			myAnim.speed = Mathf.Abs(Input.GetAxis("Horizontal"));
		}else if(Input.GetAxis("Horizontal") == 0 && grounded){
			myAnim.SetFloat("running", 0);
			myAnim.SetBool("InAir", false);
			myAnim.speed = 1;
		}else if(!grounded){
			myAnim.SetBool("InAir", true);
		}
	}

	bool CheckGround(){
		// The ground probe casts a circle of half-width radius downward a tenth of the
		// half-height. The wall probes swap these roles and cast sideways, and a hit converts to
		// true.
		return Physics2D.CircleCast(transform.position, distToGround.x, -Vector2.up, distToGround.y * .1f);
	}
	bool CheckRight(){
		return Physics2D.CircleCast(transform.position, distToGround.y, Vector2.right, distToGround.x * .1f);
	}
	bool CheckLeft(){
		
		return Physics2D.CircleCast(transform.position, distToGround.y, -Vector2.right, distToGround.x * .1f);
	}

	public void Jump(){
		rigBod.velocity = new Vector2(rigBod.velocity.x, jForce);
		timeOfJump = Time.time;
		jumping = true;
		canDoubleJump = true;
		canJump = false;
	}

}
