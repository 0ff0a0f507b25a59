/*
 * Builds the game's single scene in code and drives it from standard input, printing a text view
 * after each input line. Build creates the player with its body parts and trigger boxes, a camera
 * that carries the health bookkeeping and a hidden end screen, two level creators with their own
 * prefabs, two wide triggers on the player that share those creators, a portal and a grandma
 * object. Main registers Build as Scene.loader, so a level reload runs Build again and the static
 * player and feet fields then point at the new objects. Each input line sets the horizontal axis
 * and the space key and steps frames, and Show then draws the status line and the cells around the
 * camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's host part: builds the one scene in code, as a scene file would, steps frames with
/// the typed keys held and prints the screen's stand-in.
/// </summary>
public class Program {

	public static GameObject player;
	/// <summary>
	/// Maps the names that Instantiate gives to copies of the level prefabs to the character Show
	/// draws for them; objects with any other name are not drawn, apart from the player as '@'.
	/// </summary>
	static Dictionary<string, char> marks = new() { { "ground(Clone)", '#' }, { "DEATH(Clone)", 'X' }, { "health(Clone)", '+' }, { "tutorial(Clone)", 'T' } };
	/// <summary>
	/// Set again by each Build, so after a reload it belongs to the new player; Main reads the
	/// animator through it and calls Foot.
	/// </summary>
	static FootSteps feet;

	/// <summary>
	/// The position is set before the parent, and positions are world positions, so x and y give
	/// the object's place in the world whatever its parent.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged"){
		GameObject g = new GameObject(name);
		g.tag = tag;
		g.transform.position = new Vector3(x, y, 0);
		g.transform.parent = parent;
		return g;
	}

	static GameObject Box(GameObject g, float width, float height, bool trigger = false){
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return g;
	}

	static TextAsset Template(string name){
		// Each template is a text file in a Levels folder beside the built program; a missing file
		// throws here, during Build.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", name + ".txt")));
	}

	/// <summary>
	/// Each creator gets its own prefab set, and Scene.Prefab takes those prefabs out of the scene,
	/// so only their copies, whose names end in "(Clone)", are stepped, counted and drawn. The
	/// creator is a 1 by 40 trigger centred at height 8, spanning heights -12 to 28.
	/// </summary>
	static CreateLevel Creator(float x, int mDir, bool firstLevel){
		CreateLevel c = Box(Make("creator", x, 8), 1, 40, true).AddComponent<CreateLevel>();
		c.mDir = mDir;
		c.sNum = 3;
		c.firstLevel = firstLevel;
		c.starterText = Template("starter");
		c.textFile = new[] { Template("pit"), Template("wall") };
		HealthController health = Scene.Prefab(Box(Make("health", 0, 0), .5f, .5f)).AddComponent<HealthController>();
		health.amountOfHealth = 5;
		health.range = 25;
		health.speed = 3;
		c.health = health.transform;
		c.DEATH = Scene.Prefab(Box(Make("DEATH", 0, 0), 1, 1)).transform;
		c.DEATH.gameObject.AddComponent<DEATHcontroller>().hurtForPlayer = 3;
		c.ground = Scene.Prefab(Box(Make("ground", 0, 0), 1, 1)).transform;
		c.tutorial = Scene.Prefab(Make("tutorial", 0, 0)).transform;
		return c;
	}

	/// <summary>
	/// Builds the scene; registered as the loader, so a reload builds it again.
	/// </summary>
	public static void Build(){
		player = Make("Player", 3, 3, null, "Player");
		Movement move = player.AddComponent<Movement>();
		move.rigBod = player.AddComponent<Rigidbody2D>();
		player.AddComponent<EdgeCollider2D>();
		player.AddComponent<AudioSource>();
		move.mSpeed = 5;
		move.jForce = 7;
		move.jTime = .25f;
		move.slideSpeed = 1;
		move.jumpSound = new AudioClip { name = "jump" };
		move.landSound = new AudioClip { name = "land" };
		move.skinColors = new[] { new Color(1, .8f, .6f), new Color(.6f, .4f, .3f) };
		move.clothingColors = new[] { new Color(.8f, .1f, .1f), new Color(.1f, .3f, .8f) };
		GameObject body = Make("body", 3, 3, player.transform);
		move.bodyParts = body.transform;
		move.myAnim = body.AddComponent<Animator>();
		feet = body.AddComponent<FootSteps>();
		feet.myMove = move;
		feet.footObj = Make("feet", 3, 2.5f, body.transform).transform;
		feet.footThing = Scene.Prefab(new GameObject("footThing"));
		feet.footThing.AddComponent<footThingController>().growRate = .1f;
		GameObject[] parts = { Make("face", 3, 3.2f, body.transform), Make("shirt", 3, 2.9f, body.transform), Make("trousers", 3, 2.7f, body.transform) };
		move.myFace = parts[0].AddComponent<SpriteRenderer>();
		move.myClothes = new[] { parts[1].AddComponent<SpriteRenderer>(), parts[2].AddComponent<SpriteRenderer>() };
		// A 1 by 1 trigger tagged pColl on the player; the tests show a chunk is built only when
		// this tagged box meets a creator.
		Box(Make("pColl", 3, 3, player.transform, "pColl"), 1, 1, true);

		GameObject cam = Make("Main Camera", 3, 3, null, "MainCamera");
		cam.transform.position = new Vector3(3, 3, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFollow>().fSpeed = .2f;
		cam.AddComponent<AudioSource>();
		HouseKeeping house = cam.AddComponent<HouseKeeping>();
		house.health = 20;
		house.maxHealth = 30;
		house.cooldownTime = 1;
		house.bForce = .02f;
		house.healthText = Make("health text", 3, 3, cam.transform).AddComponent<Text>();
		// The particle system sits on the player, although the camera's HouseKeeping is the one
		// that holds it.
		house.myPart = player.AddComponent<ParticleSystem>();
		house.myAnim = move.myAnim;
		house.bodyParts = parts;
		house.hurtSound = new AudioClip { name = "hurt" };
		house.deathSound = new AudioClip { name = "death" };
		house.pickUpSound = new AudioClip { name = "pick up" };
		house.endScreen = Make("end screen", 3, 3, cam.transform);
		move.myEndFace = Make("end face", 3, 3, house.endScreen.transform).AddComponent<SpriteRenderer>();
		move.myEndClothes = new[] { Make("end clothes", 3, 2, house.endScreen.transform).AddComponent<SpriteRenderer>() };
		// Hidden from the start; the end face and clothes made above stay active themselves but
		// are inactive in the hierarchy, so Show and the physics skip them.
		house.endScreen.SetActive(false);

		// The tests take All<CreateLevel>()[0] as the creator with direction 1, which holds only
		// because it is built first here.
		CreateLevel[] creators = { Creator(-20, 1, true), Creator(-40, -1, false) };
		foreach(int side in new[] { -105, 105 }){
			// Two 1 by 100 triggers, 105 units to either side of the player, made as its children
			// so they move with it; both share the same creators array.
			Box(Make("momma", 3 + side, 3, player.transform), 1, 100, true).AddComponent<Momma>().myCreators = creators;
		}
		// The partner is a bare transform at (0, 25) with no collider.
		Box(Make("portal", 3, -10), 2, 2, true).AddComponent<PortalController>().partner = Make("portal partner", 0, 25).transform;
		GameObject grandma = Make("grandma", 0, 0);
		grandma.AddComponent<GrandmaController>().grandma = grandma;
	}

	public static void Main(string[] args){
		if(args.Length > 0){
			// An optional first argument seeds the random generator so a run can be repeated; a
			// value that is not a whole number throws.
			UnityEngine.Random.InitState(int.Parse(args[0]));
		}
		// Load clears the scene before calling the loader, so the first build and every reload go
		// through the same setup.
		Scene.loader = Build;
		Scene.Load();
		int running = 0;
		string line;
		while((line = Console.ReadLine()) != null){
			// A line reads "horizontal space frames": "1 0 30" runs right for 30 frames, "0 1 1"
			// presses space for one frame. Lines with fewer than three words are skipped and extra
			// words are ignored.
			string[] keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(keys.Length < 3){
				continue;
			}
			Input.SetAxis("Horizontal", float.Parse(keys[0], CultureInfo.InvariantCulture));
			// Space is held only for exactly "1"; since Input compares each frame with the one
			// before, holding it across lines gives GetKeyDown only on the first frame.
			Input.SetKey(KeyCode.Space, keys[1] == "1");
			// A count of zero or less steps nothing but still prints the view.
			for(int i = int.Parse(keys[2]); i > 0; i--){
				Scene.Step();
				object run;
				// The animator stores boxed values, so 1f.Equals(run) holds only for a float
				// exactly 1, not for a bool or a missing parameter.
				feet.myMove.myAnim.parameters.TryGetValue("running", out run);
				// The counter survives across lines and grows only on running frames, since &&
				// skips the increment otherwise: 45 running frames in a row call Foot on the 20th
				// and the 40th.
				if(1f.Equals(run) && ++running % 20 == 0){
					feet.Foot();
				}
			}
			Show();
		}
	}

	/// <summary>
	/// The screen's stand-in: a status line and the cells around the camera.
	/// </summary>
	static void Show(){
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		HouseKeeping house = Camera.main.GetComponent<HouseKeeping>();
		Vector3 p = player.transform.position, c = Camera.main.transform.position;
		// Health shows "-" while its text is disabled; chunks are counted as the tests count them,
		// as objects tagged mom that still have a collider.
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"t {0:0.00}  player ({1:0.00}, {2:0.00})  velocity ({3:0.00}, {4:0.00})  grounded {5}  health {6}  end screen {7}  chunks {8}  footprints {9}",
			Time.time, p.x, p.y, body.velocity.x, body.velocity.y, feet.myMove.grounded, house.healthText.enabled ? house.healthText.text : "-",
			house.endScreen.activeSelf ? "shown" : "hidden", Scene.objects.Count(g => g.tag == "mom" && g.GetComponent<Collider2D>() != null),
			Scene.objects.Count(g => g.name == "footThing(Clone)")));
		// The view is 40 columns by 16 rows, from 20 left of the camera and 8 above it: a camera
		// at (3.4, 3) gives left -17 and top 11, so a tile at (0, 0) falls in column 17, row 11.
		// Math.Round takes halves to the even neighbour, so 2.5 becomes 2.
		int left = (int)Math.Round(c.x) - 20, top = (int)Math.Round(c.y) + 8;
		char[,] view = new char[16, 40];
		// The player is appended last, so its '@' overwrites any tile in the same cell; objects
		// inactive in the hierarchy are left out.
		foreach(GameObject g in Scene.objects.Where(g => g.activeInHierarchy && marks.ContainsKey(g.name)).Append(player)){
			int x = (int)Math.Round(g.transform.position.x) - left, y = top - (int)Math.Round(g.transform.position.y);
			if(x >= 0 && x < 40 && y >= 0 && y < 16){
				view[y, x] = g == player ? '@' : marks[g.name];
			}
		}
		for(int y = 0; y < 16; y++){
			// Cells never written hold char 0 and print as '.'.
			Console.WriteLine(new string(Enumerable.Range(0, 40).Select(x => view[y, x] == 0 ? '.' : view[y, x]).ToArray()));
		}
	}
}
