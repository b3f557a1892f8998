/*
 * A component whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;
using DG.Tweening;
public class Duijiao : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
