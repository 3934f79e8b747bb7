using UnityEngine;

/// <summary>
/// Start and Update are empty; this behaviour does nothing.
/// </summary>
public class MovinObject : MonoBehaviour {
	// Use this for initialization
	
	void Start ()
	{
	}

	void Update ()
	{
	}
}
