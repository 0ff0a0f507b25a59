/*
 * Spawns a footThing copy at footObj's position when Foot is called, but only while the linked
 * Movement reports grounded.
 */
using UnityEngine;

public class FootSteps : MonoBehaviour {

	public GameObject footThing;
	public Transform footObj;
	public Movement myMove;

	void Start () {
	
	}
	

	void Update () {
	
	}


	public void Foot(){
		if(myMove.grounded){
			Instantiate(footThing, footObj.transform.position, Quaternion.identity);
		}
	}
}
