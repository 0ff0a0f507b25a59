/*
 * When a "mom" chunk parent enters this trigger, destroys its children and the entering collider
 * component. At most once per half second, it also tells every linked CreateLevel to moveAway.
 */
using UnityEngine;
using System.Collections;

public class Momma : MonoBehaviour {

	public CreateLevel[] myCreators;

	public bool justDoneThis;

	void Start () {
	
	}
	

	void Update () {
	
	}

	IEnumerator Cooldown(){
		yield return new WaitForSeconds(.5f);
		justDoneThis = false;
	}

	void OnTriggerEnter2D(Collider2D coll){
		if(coll.tag == "mom"){
			foreach(Transform t in coll.transform){
				Destroy(t.gameObject);
			}
			// This destroys only the collider component, not its GameObject.
			Destroy(coll);
			if(!justDoneThis){
				justDoneThis = true;
				foreach(CreateLevel cL in myCreators){
					cL.moveAway();
				}
				StartCoroutine("Cooldown");
			}
		}
	}
}
