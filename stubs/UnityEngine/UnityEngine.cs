// Stands in for the Unity engine: the types and members that the app's scripts call, plus the
// engine's own part that the player drives (the frame, levels by number, the raycast, the device).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using StbImageSharp;

namespace UnityEngine {

public class Object {
	public string name;
	/// <summary>
	/// Removes a GameObject at once, where Unity waits until after the current Update loop; a
	/// component passed here stays, unlike Unity, which removes it.
	/// </summary>
	public static void Destroy(Object o) { if (o is GameObject g) GameObject.all.Remove(g); }
	public static void DontDestroyOnLoad(Object o) { ((GameObject)o).kept = true; }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
}

public class MonoBehaviour : Component {
	internal bool started;
	/// <summary>
	/// Resumes the routine once a frame whatever it yields, so a yielded WaitForSeconds does not
	/// delay it as it would in Unity.
	/// </summary>
	public void StartCoroutine(IEnumerator routine) { if (routine.MoveNext()) Application.coroutines.Add((this, routine)); }
	public static void print(object message) => Console.WriteLine(message);
}

public class GameObject : Object {
	public static List<GameObject> all = new List<GameObject>();
	public Transform transform;
	public bool active = true, kept;
	readonly List<Component> components = new List<Component>();
	public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
	public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public IEnumerable<MonoBehaviour> behaviours => components.OfType<MonoBehaviour>();
	public void SetActive(bool value) => active = value;
	public Renderer renderer => GetComponent<Renderer>();
}

public class Transform : Component { public Vector3 position; }

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public class Renderer : Component { public Material material = new Material(); }
public class Material { public Texture mainTexture; }
public class Texture : Object { public int width, height; }
public class Texture2D : Texture {
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
}
public enum TextureFormat { RGB24 }
public class AudioSource : Component { public float volume; }

/// <summary>A box of the given size around its object's position.</summary>
public class Collider : Component { public Vector3 size; }

public class Camera {
	public static Camera main = new Camera();
	public Transform transform = new Transform();
	public Ray ScreenPointToRay(Vector3 point) => new Ray(point, new Vector3(0, 0, 1));
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
}

public struct RaycastHit { public Collider collider; }

public static class Physics {
	public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
		// Direction and distance are ignored: the hit is the first active collider in scene order
		// whose box covers the origin in x and y, not the nearest along the ray as in Unity.
		hit = new RaycastHit { collider = GameObject.all.Where(g => g.active).Select(g => g.GetComponent<Collider>()).FirstOrDefault(c => c != null
			&& Math.Abs(ray.origin.x - c.transform.position.x) <= c.size.x / 2 && Math.Abs(ray.origin.y - c.transform.position.y) <= c.size.y / 2) };
		return hit.collider != null;
	}
}

public enum KeyCode { Escape }

public static class Input {
	public static Vector3 mousePosition;
	public static bool fire1;
	public static KeyCode? key;
	public static bool GetButtonDown(string button) => button == "Fire1" && fire1;
	public static bool GetKeyDown(KeyCode code) => key == code;
}

public static class Time { public static float deltaTime = 0.1f, timeSinceLevelLoad; }

public static class Screen {
	public static int width = 960, height = 640;
	public static float sleepTimeout;
}

public static class Application {
	public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
	public static int loadedLevel;
	public static bool quit;
	internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
	static int? pending;

	public static void LoadLevel(int level) { Console.WriteLine("LoadLevel " + level); pending = level; }
	public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	public static void Quit() { Console.WriteLine("Quit"); quit = true; }

	/// <summary>Drops every object not kept by DontDestroyOnLoad and builds the registered level.</summary>
	public static void LoadNow(int level) {
		pending = null;
		GameObject.all.RemoveAll(g => !g.kept);
		loadedLevel = level;
		levels[level]();
		Time.timeSinceLevelLoad = 0;
	}

	public static void Frame() {
		var running = coroutines.ToList();
		foreach (var m in Behaviours().Where(m => !m.started)) { m.started = true; Call(m, "Start"); }
		foreach (var m in Behaviours()) Call(m, "Update");
		foreach (var m in Behaviours()) Call(m, "OnGUI");
		foreach (var c in running)
			if (!GameObject.all.Contains(c.owner.gameObject) || !c.routine.MoveNext()) coroutines.Remove(c);
		if (pending is int level) LoadNow(level);
		Time.timeSinceLevelLoad += Time.deltaTime;
	}

	static List<MonoBehaviour> Behaviours() => GameObject.all.Where(g => g.active).SelectMany(g => g.behaviours).ToList();
	static void Call(MonoBehaviour m, string method) =>
		m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, null);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class GUI {
	public static void DrawTexture(Rect r, Texture t) => Console.WriteLine($"DrawTexture {t.name} {r.x} {r.y} {r.width} {r.height}");
}

public static class Debug {
	/// <summary>An editor gizmo: draws nothing here.</summary>
	public static void DrawRay(Vector3 start, Vector3 direction) { }
}

public static class SystemInfo { public static string deviceUniqueIdentifier => Environment.MachineName; }

/// <summary>One HTTP GET, over when the constructor returns; http_proxy points it at a server.</summary>
public class WWW {
	static readonly HttpClient client = new HttpClient();
	public string text, error;
	byte[] bytes;

	public WWW(string url) {
		try {
			var response = client.GetAsync(url).Result;
			bytes = response.Content.ReadAsByteArrayAsync().Result;
			text = Encoding.UTF8.GetString(bytes);
			if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
		} catch (Exception e) {
			error = e.GetBaseException().Message;
		}
	}

	public void LoadImageIntoTexture(Texture2D texture) {
		// Sets only the texture's size, while Unity also loads the image's pixels into it.
		var image = ImageResult.FromMemory(bytes);
		texture.width = image.Width;
		texture.height = image.Height;
	}

	public void Dispose() { }
}
}
