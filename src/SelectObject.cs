/*
 * Swaps the texture of one of three objects when its named collider is clicked, stores the click
 * time in states, and destroys that object once delay seconds have passed.
 */
using UnityEngine;

public class SelectObject : MonoBehaviour {

	public GameObject[] objects;
	public Texture2D[] objectTextures;
	private float[] states;
	private float delay=1.0f;
	// Use this for initialization
	void Start ()
	{
		states=new float[objects.Length];
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay (Camera.main.transform.position, ray.direction);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit, 100))
			{
				// A zero state means the object has not been clicked, so each object reacts only
				// once. The names "2", "3" and "4" map to indices 0, 1 and 2.
				if(hit.collider.gameObject.name=="2" && states[0]==0){
					objects[0].renderer.material.mainTexture=objectTextures[0];
					states[0]=Time.timeSinceLevelLoad;
				}
				else if(hit.collider.gameObject.name=="3" && states[1]==0){
					objects[1].renderer.material.mainTexture=objectTextures[1];
					states[1]=Time.timeSinceLevelLoad;
				}	
				else if(hit.collider.gameObject.name=="4" && states[2]==0){
					objects[2].renderer.material.mainTexture=objectTextures[2];
					states[2]=Time.timeSinceLevelLoad;
				}

			} 
		}

		for (int i=0; i<objects.Length; i++) {
			// For example, an object clicked at 2.0 s is destroyed on the first frame after 3.0 s.
			if(states[i]!=0 && states[i]+delay<Time.timeSinceLevelLoad){
				Destroy(objects[i]);
			}
		}
	}
}
