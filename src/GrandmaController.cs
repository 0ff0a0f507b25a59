/*
 * Holds a reference to a grandma object; its Start and Update do nothing.
 */
using UnityEngine;

public class GrandmaController : MonoBehaviour {

	public GameObject grandma;

	void Start () {
	
	}
	

	void Update () {
	
	}
}
