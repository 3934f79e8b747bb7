/*
 * Runs the main menu: on start it asks a server for a link and opens it unless the reply is
 * "None". Each GUI pass quits on Escape, and on a Fire1 press casts a ray to find which named menu
 * object was clicked. A click on "oyna", "galeri" or "film" sets load to a scene index, and the
 * next OnGUI pass draws the loading texture and loads that scene.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
	public Texture2D loadingiPhone;
	private int load;
	private int ver=4;

	void Start()
	{
		Screen.sleepTimeout=120.0f;
		DontDestroy.mute=false;
		StartCoroutine(GetLink());
		
	}

	private IEnumerator GetLink(){
		// The query carries ver and the device identifier, and yielding the WWW suspends the
		// coroutine until the request finishes.
		WWW link=new WWW("http://acme.example/senkimsin/php/sk.php?cmd=getlinkandroid&appver="+ver+"&deviceid="+SystemInfo.deviceUniqueIdentifier);
		
		yield return link;
		
		if (link.error != null) {
			
			print(link.error);
		}
		else if(link.text!="None"){
			Application.OpenURL(link.text);
		}
	}
	
	void OnGUI()
	{
		if(load!=0){
			// The rect is 1.5 screen heights wide and centred, so at height 640 it is 960 wide and
			// starts at width/2 - 480.
			GUI.DrawTexture(new Rect(Screen.width/2-Screen.height*0.75f,0,Screen.height*1.5f,Screen.height),loadingiPhone);
			Application.LoadLevel(load);
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}  

		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, 1000))
			{
				if(hit.collider.gameObject.name=="oyna"){
					GUI.DrawTexture(new Rect(Screen.width/2-Screen.height*0.75f,0,Screen.height*1.5f,Screen.height),loadingiPhone);
					load=3;
					DontDestroy.mute=true;
				}
				else if(hit.collider.gameObject.name=="fragman"){
					Application.OpenURL("http://www.youtube.com/watch?v=T-DQhbXdZpw");
				}
				else if(hit.collider.gameObject.name=="galeri"){
					GUI.DrawTexture(new Rect(Screen.width/2-Screen.height*0.75f,0,Screen.height*1.5f,Screen.height),loadingiPhone);
					load=1;
				}	
				else if(hit.collider.gameObject.name=="film"){
					GUI.DrawTexture(new Rect(Screen.width/2-Screen.height*0.75f,0,Screen.height*1.5f,Screen.height),loadingiPhone);
					load=2;
				}
				else if(hit.collider.gameObject.name=="facebook"){
					Application.OpenURL("http://www.facebook.com/examplefilmpage");
				}
				else if(hit.collider.gameObject.name=="twitter"){
					Application.OpenURL("https://twitter.com/#!/examplefilmpage");
				}	
			}  
		}
	}
}
