/*
 * Moves the object back and forth along the line from firstPos toward lastPos, switching direction
 * every three seconds of level time.
 */
using UnityEngine;

public class serit : MonoBehaviour {

	public Vector3 firstPos;
	public Vector3 lastPos;
	private bool direction=false;
	// Use this for initialization
	void Start () {
		transform.position=firstPos;
	}
	
	// Update is called once per frame
	void Update () {
		if(!direction){
			Vector3 pos=transform.position;
			// Each frame moves a quarter of the segment per second, so three seconds cover three
			// quarters of it before the object turns back.
			pos.x+=(lastPos.x-firstPos.x)*Time.deltaTime/4f;
			pos.y+=(lastPos.y-firstPos.y)*Time.deltaTime/4f;
			pos.z+=(lastPos.z-firstPos.z)*Time.deltaTime/4f;
			transform.position=pos;
		}
		else if(direction){
			Vector3 pos=transform.position;
			pos.x+=(firstPos.x-lastPos.x)*Time.deltaTime/4f;
			pos.y+=(firstPos.y-lastPos.y)*Time.deltaTime/4f;
			pos.z+=(firstPos.z-lastPos.z)*Time.deltaTime/4f;
			transform.position=pos;
		}

		if(Time.timeSinceLevelLoad%6<3){
			direction=false;
		}
		else{
			direction=true;
		}
	}
}
