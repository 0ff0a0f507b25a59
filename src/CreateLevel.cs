/*
 * Builds level chunks from text grids, placing one tile per cell under a new parent object per
 * chunk, then shifts sideways by the chunk width and builds again. With startCounter at 0, Start
 * builds sNum + 1 chunks in a row. When firstLevel is set, the first chunk comes from a random
 * file and the second from starterText. After the run, gPos holds the next spawn point and the
 * object steps back two widths. A "pColl" trigger builds one more chunk at gPos, and moveAway
 * slides both back by ten units.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;


public class CreateLevel : MonoBehaviour {

	public TextAsset[] textFile;
	public TextAsset starterText;
	public Transform ground;
	public Transform health;
	public Transform DEATH;
	public Transform tutorial;
	public Vector3 gPos;
	public bool starter;
	public bool firstLevel;
	public bool secondLevel;
	public int startCounter;
	public int mDir;
	public int sNum;
	private Transform[][] oldLevels;
	public const string sGround = "1";
	public const string sBGround = "2";
	public const string sHealth = "P";
	public const string sDEATH = "3";
	public const string sTutorial = "T";
	void Start () {
		oldLevels = new Transform[5][];
		StartCoroutine("LevelGeneration", sNum);
	}
	
	void Update () {

	}


	/// <summary>
	/// Each call builds one chunk row by row and waits briefly after each row, so the build spreads
	/// over frames. With levels 2 and startCounter 0, three chunks are built: the counter goes 0,
	/// 1, 2, and the third call takes the equality branch.
	/// </summary>
	IEnumerator LevelGeneration(int levels){
		// The chunk parent is tagged "mom" and gets a box collider on layer 8, which lets Momma's
		// trigger find and clear it.
		GameObject momma = new GameObject();
		momma.tag = "mom";
		momma.transform.position = transform.position;
		momma.AddComponent<BoxCollider2D>();
		momma.layer = 8;
		// Integer Random.Range excludes the upper bound, so BGround is 0, 1 or 2, and "2" cells
		// are filled only when it is 1, in about one chunk in three.
		int BGround = Random.Range(0, 3);

		string[][] myLevel;

		if(firstLevel){
			firstLevel = false;
			secondLevel = true;
			myLevel = ReadFile(textFile[Random.Range(0, textFile.Length)].text);
		}else if(secondLevel){
			print("SECOND");
			secondLevel = false;
			myLevel = ReadFile(starterText.text);
		}else{
			myLevel = ReadFile(textFile[Random.Range(0, textFile.Length)].text);
		}


		for(int y = 0; y < myLevel.Length; y++){
			// Every row is walked to the width of row 0, so all rows must be at least that wide.
			for(int x=0;x<myLevel[0].Length;x++){
				switch(myLevel[y][x]){
				case sGround:
					// Cell (x, y) maps to this object's position plus x units right and y units
					// down.
					Transform nGround = Instantiate(ground, new Vector3(this.transform.position.x + x, this.transform.position.y - y, 0), Quaternion.identity);
					nGround.parent = momma.transform;
					break;
				case sBGround:
					if(BGround == 1){
						Transform nBGround = Instantiate(ground, new Vector3(this.transform.position.x + x, this.transform.position.y - y, 0), Quaternion.identity);
						nBGround.parent = momma.transform;
					}
					break;
				case sHealth:
					// Range(1, 5) gives 1 to 4, so about one "P" cell in four spawns a health
					// pickup.
					int randNum = Random.Range(1, 5);
					if(randNum == 1){
						Transform nHealth = Instantiate(health, new Vector3(this.transform.position.x + x, this.transform.position.y - y, 0), Quaternion.identity);
						nHealth.parent = momma.transform;
					}
					break;
				case sDEATH:
					Transform nDEATH = Instantiate(DEATH, new Vector3(this.transform.position.x + x, this.transform.position.y - y, 0), Quaternion.identity);
					nDEATH.parent = momma.transform;
					break;
				case sTutorial:
					Transform nTutorial = Instantiate(tutorial, new Vector3(this.transform.position.x + x, this.transform.position.y - y, 0), Quaternion.identity);
					nTutorial.parent = momma.transform;
					break;
				}
			}
			yield return new WaitForSeconds(.00005f);
		}


		// While below the target count, move one chunk width in direction mDir and start the next
		// chunk as a fresh coroutine.
		if(startCounter < levels){
			this.transform.position += new Vector3(myLevel[0].Length * mDir, 0, 0);
			startCounter ++;
			StartCoroutine("LevelGeneration", levels);
		}else if(startCounter == levels){
			print(oldLevels.Length);

			// Example: with width 20 and mDir 1, gPos ends 20 ahead, then the object moves back
			// 40.
			this.transform.position += new Vector3(myLevel[0].Length * mDir, 0, 0);
			gPos = this.transform.position;
			this.transform.position -= new Vector3(myLevel[0].Length * (2* mDir), 0, 0);
		}
	}

	string[][] ReadFile(string file){
		// Rows split on CRLF only and cells on single spaces. An LF-only file therefore yields one
		// row, and doubled spaces give empty cells that match no case.
		string[] lineSplit = Regex.Split( file, "\r\n" );

		string[][] myLevel = new string[lineSplit.Length][] ;
		for(int i = 0; i<lineSplit.Length; ++i) {
			myLevel[i] = Regex.Split( lineSplit[i], " " );
		}
		return myLevel;
	}

	public void moveAway(){
		gPos -= new Vector3((10*mDir), 0, 0);
		this.transform.position -= new Vector3((10 * mDir), 0, 0);
	}

	void OnTriggerEnter2D(Collider2D coll){
		// Rebuilding with levels 0 and the counter reset builds exactly one chunk, after which the
		// equality branch sets gPos again.
		if(coll.tag == "pColl"){
			startCounter = 0;
			this.transform.position = gPos;
			StartCoroutine("LevelGeneration", 0);
		}
	}
}
