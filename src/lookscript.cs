using UnityEngine;

/// <summary>
/// Turns this object each frame to face an object tagged CheckPoint.
/// </summary>
public class lookscript : MonoBehaviour {
	Transform target;

	// Use this for initialization
	void Start () {
	
		target = GameObject.FindGameObjectWithTag ("CheckPoint").transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Searched every frame because the active checkpoint changes as the player collects them.
		target = GameObject.FindGameObjectWithTag ("CheckPoint").transform;
		transform.LookAt (target);
	}
}
