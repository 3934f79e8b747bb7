/*
 * Keeps only the first instance alive across scene loads, destroying later copies through the
 * static loaded flag, and each frame sets the audio volume from mute.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {
    public static bool loaded = false;
    public static bool mute;
    public AudioSource aud;

    void Start () {
     if (loaded == false) {
         
         DontDestroyOnLoad(gameObject);
         loaded = true;
     } 
     else 
         Destroy(gameObject);
     }
    void Update() {
        if (mute) {
            aud.volume = 0.2f;
        }
        else {
            aud.volume = 0.9f;
        }
    }
}
