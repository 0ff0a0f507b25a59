/*
 * Drives the example's scene through Scene.Step as a player would, and checks level building,
 * movement, health, pickups, the camera, the portal and footprints. Load seeds the random
 * generator, rebuilds the scene through Program.Build and idles 60 frames, one second at 1/60 per
 * frame; Run holds one input for a number of frames, and Put teleports the player, zeroes its
 * velocity and steps. The tests share the static Scene, Input and Random state, which is why
 * parallel test runs are switched off for the assembly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Through the scene that the example builds, frames stepped as a player plays them.
public class GameTests {

	/// <summary>
	/// Looked up on each use, so they follow the new player and camera after a reload.
	/// </summary>
	static Transform player { get { return Program.player.transform; } }
	static Movement move { get { return Program.player.GetComponent<Movement>(); } }
	static HouseKeeping house { get { return Camera.main.GetComponent<HouseKeeping>(); } }

	static void Load(int seed){
		UnityEngine.Random.InitState(seed);
		Scene.loader = Program.Build;
		Scene.Load();
		Run(0, false, 60);
	}

	/// <summary>
	/// The input set here lasts for every frame of the run; a held space gives GetKeyDown only on
	/// the first of them, so a fresh press needs a run with space off before it.
	/// </summary>
	static void Run(float horizontal, bool space, int frames){
		Input.SetAxis("Horizontal", horizontal);
		Input.SetKey(KeyCode.Space, space);
		for(int i = 0; i < frames; i++){
			Scene.Step();
		}
	}

	/// <summary>
	/// Moving the player's transform also moves its children: the body, pColl and the two wide
	/// triggers. With frames 0 the player is only placed.
	/// </summary>
	static void Put(float x, float y, int frames = 1){
		player.position = new Vector3(x, y, 0);
		move.rigBod.velocity = new Vector2(0, 0);
		Run(0, false, frames);
	}

	/// <summary>
	/// Takes the first such component of each scene object, in scene order; prefabs are out of
	/// Scene.objects and never appear.
	/// </summary>
	static List<T> All<T>() where T : Component {
		return Scene.objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
	}

	/// <summary>
	/// A cleared chunk loses its collider, so it drops out of this count even while its object
	/// remains.
	/// </summary>
	static List<GameObject> Chunks(){
		return Scene.objects.Where(g => g.tag == "mom" && g.GetComponent<Collider2D>() != null).ToList();
	}

	/// <summary>
	/// Only direct children, matched by clone name, in child order.
	/// </summary>
	static IEnumerable<Vector3> Tiles(GameObject chunk, string name){
		return chunk.transform.Cast<Transform>().Where(t => t.gameObject.name == name + "(Clone)").Select(t => t.position);
	}

	[Fact]
	public void LevelBuiltAtStart(){
		Load(1);
		// Right after loading there are eight chunks, 20 apart, from -100 to 40.
		Assert.Equal(new[] { -100f, -80, -60, -40, -20, 0, 20, 40 }, Chunks().Select(c => c.transform.position.x).OrderBy(x => x));
		// Pairs of gPos.x and position.x: the first creator stands at 20 with 60, the second at
		// -80 with -120.
		Assert.Equal(new[] { 60f, 20, -120, -80 }, All<CreateLevel>().SelectMany(c => new[] { c.gPos.x, c.transform.position.x }));
		GameObject starter = Chunks().Single(c => c.transform.position.x == 0);
		// The starter chunk at 0 has a ground tile at each x from 0 to 19 at height 0 and tutorial
		// marks at 2, 7 and 12; the chunk at -20 has no tutorial marks.
		Assert.Equal(Enumerable.Range(0, 20).Select(x => new Vector3(x, 0, 0)), Tiles(starter, "ground"));
		Assert.Equal(new[] { 2f, 7, 12 }, Tiles(starter, "tutorial").Select(t => t.x));
		Assert.Empty(Tiles(Chunks().Single(c => c.transform.position.x == -20), "tutorial"));
	}

	[Fact]
	public void PlatformsOnlyInAChunkWhoseRollIsOne(){
		List<int> platforms = new List<int>();
		for(int seed = 1; seed <= 5; seed++){
			Load(seed);
			// "2" cells lie at heights 3 and 4, six in the pit template and three in the wall template,
			// whose wall is column 12.
			platforms.AddRange(Chunks().Select(c => Tiles(c, "ground").Count(t => (t.y == 3 || t.y == 4) && t.x != c.transform.position.x + 12)));
		}
		// Each chunk has no platform cells or one template's full set, and across the five seeds
		// at least one chunk but no more than half have any.
		Assert.All(platforms, n => Assert.Contains(n, new[] { 0, 3, 6 }));
		Assert.InRange(platforms.Count(n => n > 0), 1, platforms.Count / 2);
	}

	[Fact]
	public void OnlyPCollTouchingACreatorBuildsExactlyOneChunk(){
		Load(1);
		GameObject pColl = Scene.objects.Single(g => g.tag == "pColl");
		// With the tag gone, standing on the first creator's x of 20 for 20 frames builds nothing.
		pColl.tag = "Untagged";
		Put(20, 1, 20);
		Assert.Equal(8, Chunks().Count);
		pColl.tag = "pColl";
		// One frame off the creator ends the overlap; trigger messages go only to pairs that did
		// not overlap the frame before, so restoring the tag in place would fire no new entry.
		Put(15, 1);
		Put(20, 1, 20);
		// Twenty frames of contact build exactly one chunk, at 60, and the creator moves on to 40
		// with gPos 80.
		Assert.Equal(9, Chunks().Count);
		Assert.Single(Chunks(), c => c.transform.position.x == 60);
		Assert.Equal((80f, 40f), (All<CreateLevel>()[0].gPos.x, All<CreateLevel>()[0].transform.position.x));
	}

	[Fact]
	public void OldChunksClearedAndCreatorsShiftedOncePerHalfSecond(){
		Load(1);
		CreateLevel right = All<CreateLevel>()[0], left = All<CreateLevel>()[1];
		GameObject oldest = Chunks().Single(c => c.transform.position.x == -100);
		// One frame at x 5 strips the chunk at -100 of its tiles and collider, and moves each
		// creator and its gPos 10 toward zero.
		Put(5, 1);
		Assert.Empty(oldest.transform);
		Assert.Null(oldest.GetComponent<Collider2D>());
		Assert.Equal(new[] { 50f, 10, -110, -70 }, new[] { right.gPos.x, right.transform.position.x, left.gPos.x, left.transform.position.x });
		Put(25, 1, 30);
		// Through the next 30 frames gPos stays at 50 while the chunk count falls to six; the
		// frame after them moves both creators 10 further in.
		Assert.Equal((6, 50f), (Chunks().Count, right.gPos.x));
		Put(45, 1);
		Assert.Equal((40f, -100f), (right.gPos.x, left.gPos.x));
	}

	[Fact]
	public void RunFlipsTheBodyAndColoursAreChosenAtStart(){
		Load(1);
		// The colours come from the given arrays, and the end screen copies the face and the
		// second clothing colour.
		Assert.Contains(move.myFace.color, move.skinColors);
		Assert.Contains(move.myEndClothes[0].color, move.clothingColors);
		Assert.Equal((move.myFace.color, move.myClothes[1].color), (move.myEndFace.color, move.myEndClothes[0].color));
		// Thirty frames of running with physics first leave 29 that move: 29 × 5/60 ≈ 2.417, so x
		// ends near 5.417.
		Run(1, false, 30);
		// Physics runs before Update, so the first frame's run moves nothing yet.
		Assert.Equal(3 + 29 * 5 / 60f, player.position.x, 3);
		Assert.Equal((1.111111f, 1f), (move.bodyParts.localScale.x, move.myAnim.parameters["running"]));
		Run(-1, false, 5);
		// Running left makes the body's x scale negative, mirroring it.
		Assert.True(move.bodyParts.localScale.x < 0);
	}

	[Fact]
	public void JumpHigherWhenHeldTwiceInTheAirNotThriceAndLandingGivesThemBack(){
		Load(1);
		AudioSource sound = Program.player.GetComponent<AudioSource>();
		Run(0, true, 1);
		Run(0, false, 42);
		// A one-frame tap, then 42 frames released, gives the height of a short jump for
		// comparison.
		float tap = player.position.y;
		// Clearing the clip and the Land parameter makes the next check prove that landing set
		// them again.
		sound.clip = null;
		move.myAnim.parameters.Remove("Land");
		Run(0, false, 60);
		Assert.True(move.grounded && move.canJump && move.canDoubleJump);
		Assert.Equal(("land", false, true), (sound.clip.name, move.myAnim.parameters["jumpBool"], move.myAnim.parameters["Land"]));
		Run(0, true, 15);
		Run(0, false, 42);
		// Holding space for 15 frames lifts the jump more than a unit above the tap's height at
		// the same moment.
		Assert.True(player.position.y > tap + 1);
		Run(0, true, 1);
		// A fresh press in the air sets the vertical velocity to jForce, 7, as a second jump.
		Assert.Equal(7, move.rigBod.velocity.y);
		Run(0, false, 20);
		float rise = move.rigBod.velocity.y;
		Run(0, true, 1);
		// A third press must not lift the player again, so the velocity is only lower than just
		// before it.
		Assert.True(move.rigBod.velocity.y < rise);
	}

	[Fact]
	public void WallSlideAndWallJumpAwayFromIt(){
		Load(1);
		// The first ground copy at height 5 is taken as the wall column, and the player is put one
		// unit to its left at height 3.
		float wall = Scene.objects.First(g => g.name == "ground(Clone)" && g.transform.position.y == 5).transform.position.x;
		Put(wall - 1, 3);
		Run(1, false, 10);
		// Ten frames pushing into the wall: on it, not grounded, and sliding down at slideSpeed.
		Assert.Equal((true, false, -move.slideSpeed), (move.onWall, move.grounded, move.rigBod.velocity.y));
		Run(0, true, 1);
		// A press while sliding jumps away from the wall, at full speed left and jForce up.
		Assert.Equal((-move.mSpeed, move.jForce), (move.rigBod.velocity.x, move.rigBod.velocity.y));
	}

	[Fact]
	public void HealthDrainsAndDeathComesOnlyBelowZeroAndOnce(){
		Load(1);
		GameObject before = Program.player;
		Run(0, false, 60);
		// By now the drain has taken one point.
		Assert.Equal("19", house.healthText.text);
		house.health = 1;
		Run(0, false, 60);
		// Health falling from 1 to 0 is not yet death; only the next drop below zero is.
		Assert.Equal(("0", false), (house.healthText.text, house.dead));
		Run(0, false, 60);
		// Death stops the animator and plays the death clip, but the end screen is still hidden.
		Assert.Equal((true, false, "death", false), (house.dead, house.myAnim.enabled, Camera.main.GetComponent<AudioSource>().clip.name, house.endScreen.activeSelf));
		float[] drift = house.bodyParts.Select(p => p.GetComponent<Rigidbody2D>().velocity.x).ToArray();
		Run(0, false, 60);
		Assert.True(house.endScreen.activeSelf && !house.healthText.enabled);
		// A second tick below zero starts no second Die, which would push the parts again.
		Assert.Equal(drift, house.bodyParts.Select(p => p.GetComponent<Rigidbody2D>().velocity.x));
		// A squared distance over 1 means each part lies more than one unit from the player.
		Assert.All(house.bodyParts, p => Assert.True((p.transform.position - player.position).sqrMagnitude > 1));
		Run(0, false, 120);
		// Two seconds later the level has reloaded: Build made a new player and health is back to
		// 20.
		Assert.NotSame(before, Program.player);
		Assert.Equal("20", house.healthText.text);
	}

	[Fact]
	public void HazardHurtsAndBouncesButNotAgainInsideTheCooldown(){
		Load(1);
		// The hazard copy nearest the player's starting x of 3; Put places the player 2.1 above
		// its centre.
		float hazard = All<DEATHcontroller>().OrderBy(d => Mathf.Abs(d.transform.position.x - 3)).First().transform.position.x;
		Put(hazard, 2.1f, 25);
		// 20, less the drain's first tick and the hit of 3.
		Assert.Equal(("16", "hurt", true, true), (house.healthText.text, Camera.main.GetComponent<AudioSource>().clip.name, house.myPart.isPlaying, move.rigBod.velocity.y > 0));
		Put(hazard, 2.1f, 20);
		// Placed on it again inside the one-second cooldown, the player takes no damage.
		Assert.Equal("16", house.healthText.text);
		Put(hazard, 2.1f, 60);
		Put(hazard, 2.1f, 15);
		// Once the cooldown is over, landing on it hurts again.
		Assert.Equal("12", house.healthText.text);
	}

	/// <summary>
	/// Sets health, places the player 3 left of the pickup and steps until the pickup leaves the
	/// scene, for at most 120 frames. Health is read before each frame, so the result is the change
	/// in the last frame only, the one in which the pickup is taken.
	/// </summary>
	static int PickUp(HealthController pickup, int health){
		house.health = health;
		// Three units is a squared distance of 9, inside the range of 25.
		Put(pickup.transform.position.x - 3, 1, 0);
		for(int i = 0; i < 120 && Scene.objects.Contains(pickup.gameObject); i++){
			health = house.health;
			Run(0, false, 1);
		}
		Assert.Equal((false, "pick up"), (Scene.objects.Contains(pickup.gameObject), Camera.main.GetComponent<AudioSource>().clip.name));
		return house.health - health;
	}

	[Fact]
	public void PickupWaitsForThePlayerThenHomesInAndHealsUpToMaxHealth(){
		Load(5);
		List<HealthController> pickups = All<HealthController>().OrderBy(h => Mathf.Abs(h.transform.position.x - 3)).ToList();
		// The nearest lies 5 units from the player: not within range, whose 25 is a squared distance.
		Vector3 spot = pickups[0].transform.position;
		Assert.Equal(25, (spot - player.position).sqrMagnitude, 1);
		Run(0, false, 30);
		// Out of range it stays put: 30 frames later it is in the same spot.
		Assert.Equal(spot, pickups[0].transform.position);
		// From 10, a pickup adds its full 5.
		Assert.Equal(5, PickUp(pickups[1], 10));
		Assert.True(PickUp(pickups[0], 28) < 5);
		// From 28 it adds less than 5, stopping at maxHealth, 30.
		Assert.Equal(house.maxHealth, house.health);
	}

	[Fact]
	public void CameraFollowsThePlayerSmoothlyAtZMinusTen(){
		Load(1);
		Run(1, false, 20);
		Assert.Equal(-10, Camera.main.transform.position.z, 3);
		// After 20 frames running right, the camera has moved but stays at least 0.1 behind the
		// player.
		Assert.InRange(Camera.main.transform.position.x, 3.01f, player.position.x - .1f);
		Run(0, false, 60);
		// A second of standing lets it catch up to one decimal place.
		Assert.Equal(player.position.x, Camera.main.transform.position.x, 1);
	}

	[Fact]
	public void PortalKeepsToThePlayersXAndLiftsPlayerAndCameraToItsPartner(){
		Load(1);
		Transform portal = All<PortalController>()[0].transform;
		GameObject top = All<PortalController>()[0].partner.gameObject;
		// With a trigger and a link back, the partner becomes a portal too, so the last check
		// shows that arriving in it does not send the player straight back down.
		top.AddComponent<BoxCollider2D>().isTrigger = true;
		top.AddComponent<PortalController>().partner = portal;
		Run(1, false, 10);
		// The portal follows the player's x and stays at height -10.
		Assert.Equal((player.position.x, -10f), (portal.position.x, portal.position.y));
		// Set 3 above the portal, the player falls into it; the loop stops on the first frame the
		// player is above 0.
		Put(player.position.x, -7);
		for(int i = 0; i < 60 && player.position.y < 0; i++){
			Run(0, false, 1);
		}
		// Player and camera both arrive just under the partner's height of 25.
		Assert.InRange(player.position.y, 24.5f, 25);
		Assert.InRange(Camera.main.transform.position.y, 24.5f, 25);
		Assert.Equal(-10, Camera.main.transform.position.z, 3);
		Run(0, false, 15);
		Assert.InRange(player.position.y, 20, 25);
	}

	[Fact]
	public void FootprintOnlyOnTheGroundGrowsShrinksAndGoes(){
		Load(1);
		FootSteps feet = All<FootSteps>()[0];
		feet.Foot();
		Transform print = Scene.objects.Single(g => g.name == "footThing(Clone)").transform;
		// The print appears at the player's x of 3, at height 0.5, the top of the ground tiles at
		// height 0.
		Assert.Equal(new Vector3(3, .5f, 0), print.position);
		Run(0, false, 9);
		// The scale's y reaches 1 after 9 frames and is down to 0.4 six frames later, so the print
		// grows and then shrinks.
		Assert.Equal(1, print.localScale.y, 3);
		Run(0, false, 6);
		Assert.Equal(.4f, print.localScale.y, 3);
		Run(0, true, 10);
		// Ten frames with space held, and the print is gone.
		Assert.DoesNotContain(print.gameObject, Scene.objects);
		feet.Foot();
		// Foot called with the player in the air makes no print.
		Assert.DoesNotContain(Scene.objects, g => g.name == "footThing(Clone)");
	}
}
