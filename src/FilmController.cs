/*
 * Pages through numbered JPEG images fetched over HTTP onto the foto renderer, keeping three
 * texture slots for the previous, current and next image. Start shows the loading texture and runs
 * loadImageFirst, which fetches the current image and then prefetches the next. Update turns a
 * click on a named collider into a step of currentFoto and starts loadImageNext or loadImagePrev,
 * which rotate the slots, show the already fetched image and prefetch the new neighbour.
 * nextActive and prevActive hold a step back until the image it will show is present. A backToMenu
 * click sets loadMenu, and OnGUI then draws a loading picture and loads scene 0.
 */
using UnityEngine;
using System.Collections;

public class FilmController : MonoBehaviour {

	public GameObject foto;
	public Texture2D loading;
	public Texture2D failLoad;
	public GameObject backButton;
	public GameObject forwardButton;
	public int maxCount = 24;
	Texture2D textCurrent;
	Texture2D textPrev;
	Texture2D textNext;
	/// <summary>
	/// One-based and put straight into the request path; Update hides the back button at 1 and the
	/// forward button at maxCount, so clicks keep it within 1 to maxCount.
	/// </summary>
	int	currentFoto = 1;
	bool nextActive;
	bool prevActive;
	public Texture2D loadingiPhone;
	bool loadMenu = false;

	void Start () {
		foto.GetComponent<Renderer>().material.mainTexture = loading;
		StartCoroutine(loadImageFirst());
	}

	IEnumerator loadImageFirst() {
		textCurrent = new Texture2D(256,256,TextureFormat.RGB24,false);		
		WWW w1 = new WWW("http://media.example/senkimsin/senaryo/"+currentFoto+".jpg");
		yield return w1;
		// A failed request frees the fresh texture and puts the shared failLoad asset in the slot;
		// the slot-freeing code compares against failLoad so that asset is never destroyed.
		if (w1.error != null) {
			Destroy(textCurrent);
			textCurrent = failLoad;
		} else {
			w1.LoadImageIntoTexture(textCurrent);
		}
		foto.GetComponent<Renderer>().material.mainTexture = textCurrent;
		w1.Dispose();
		w1 = null;
		
		textNext = new Texture2D(256,256,TextureFormat.RGB24,false);
		var load = currentFoto+1;
		WWW w2 = new WWW("http://media.example/senkimsin/senaryo/"+load+".jpg");
		yield return w2;
		if (w2.error != null) {
			Destroy(textNext);
			textNext = failLoad;
		} else {
			w2.LoadImageIntoTexture(textNext);
		}
		nextActive = true;
		w2.Dispose();
		w2 = null;
	}	

	IEnumerator loadImageNext() {
		nextActive = false;
		prevActive = false;
		// Frees the slot leaving the window, unless it is null before any back step or the shared
		// failLoad. Example: stepping from 2 to 3 frees image 1, 2 becomes previous, 3 current,
		// and 4 is fetched.
		if (textPrev != null && textPrev != failLoad) Destroy(textPrev);
		textPrev = textCurrent;
		textCurrent = textNext;
		foto.GetComponent<Renderer>().material.mainTexture = textCurrent;
		prevActive = true;
			
		textNext = new Texture2D(256,256,TextureFormat.RGB24,false);
		var target = textNext;
		// At the last image nothing is fetched, so nextActive stays false and the slot keeps an
		// empty texture that is never shown.
		if (currentFoto<maxCount) {
			var load = currentFoto+1;
			WWW w = new WWW("http://media.example/senkimsin/senaryo/"+load+".jpg");
			yield return w;
			// A step taken meanwhile has moved the slot on, so the late download must not land in it.
			if (textNext != target) { w.Dispose(); yield break; }
			if (w.error != null) {
				Destroy(textNext);
				textNext = failLoad;
			} else {
				w.LoadImageIntoTexture(textNext);
			}
			nextActive = true;
			w.Dispose();
			w = null;
		}
	}

	IEnumerator loadImagePrev() {
		prevActive = false;
		nextActive = false;
		if (textNext != null && textNext != failLoad) Destroy(textNext);
		textNext = textCurrent;
		textCurrent = textPrev;
		foto.GetComponent<Renderer>().material.mainTexture = textCurrent;
		nextActive = true;
			
		textPrev = new Texture2D(256,256,TextureFormat.RGB24,false);
		var target = textPrev;
		if (currentFoto>1) {
			var load = currentFoto-1;
			WWW w = new WWW("http://media.example/senkimsin/senaryo/"+load+".jpg");
			yield return w;
			// A step taken meanwhile has moved the slot on, so the late download must not land in it.
			if (textPrev != target) { w.Dispose(); yield break; }
			if (w.error != null) {
				Destroy(textPrev);
				textPrev = failLoad;
			} else {
				w.LoadImageIntoTexture(textPrev);
			}
			prevActive = true;
			w.Dispose();
			w = null;
		}
	}

	void OnGUI() {
		if (loadMenu) {
			// A box of full screen height and 1.5 times that width, centred; at 1920 by 1080 it
			// spans x 150 to 1770.
			GUI.DrawTexture(new Rect(Screen.width/2-Screen.height*0.75f, 0, Screen.height*1.5f, Screen.height), loadingiPhone);
			Application.LoadLevel(0);
		}
	}
	void Update () {
        
		if (currentFoto == 1) {
			backButton.SetActive(false);
		} else {
			backButton.SetActive(true);
		}
		if (currentFoto == maxCount) {
			forwardButton.SetActive(false);
		} else {
			forwardButton.SetActive(true);
		}

		if (Input.GetButtonDown("Fire1")) {
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000.0f)) {
				// Buttons are matched by GameObject name; a click is ignored while the needed
				// neighbour is still downloading.
				if (hit.collider.gameObject.name == "forwardButton" && nextActive == true) {
					currentFoto++;
					foto.GetComponent<Renderer>().material.mainTexture = loading;
					StartCoroutine(loadImageNext());
				} else if (hit.collider.gameObject.name == "backButton" && prevActive == true) {
					currentFoto--;
					foto.GetComponent<Renderer>().material.mainTexture = loading;

					StartCoroutine(loadImagePrev());
				} else if (hit.collider.gameObject.name == "backToMenu") {
					loadMenu = true;
				}
			}
		}
		
		
	}
}
