// Does the Unity player's part: builds the objects of each level, as the editor's scenes would hold
// them, and feeds in what a person taps, one command a line: click NAME, key KEY, wait SECONDS, show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program {
	static Texture2D Art(string field) => new Texture2D(4, 4, TextureFormat.RGB24, false) { name = field };

	static GameObject Place(string name, float x, float y) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	static GameObject Button(string name, float x, float y) {
		var g = Place(name, x, y);
		g.AddComponent<Collider>().size = new Vector3(100, 100, 0);
		return g;
	}

	// GaleriController and FilmController hold the same fields.
	static void Pages<T>() where T : Component, new() {
		var foto = Place("foto", 480, 320);
		foto.AddComponent<Renderer>();
		dynamic pages = foto.AddComponent<T>();
		pages.foto = foto;
		pages.loading = Art("loading");
		pages.failLoad = Art("failLoad");
		pages.loadingiPhone = Art("loadingiPhone");
		pages.backButton = Button("backButton", 60, 320);
		pages.forwardButton = Button("forwardButton", 900, 320);
		Button("backToMenu", 60, 580);
	}

	static void Main() {
		Application.levels[0] = () => {
			Place("menu", 480, 320).AddComponent<MainMenuController>().loadingiPhone = Art("loadingiPhone");
			var buttons = new[] { "oyna", "fragman", "galeri", "film", "facebook", "twitter" };
			for (int i = 0; i < buttons.Length; i++) Button(buttons[i], 80 + 160 * i, 500);
			var music = Place("music", 0, 0);
			music.AddComponent<DontDestroy>().aud = music.AddComponent<AudioSource>();
		};
		Application.levels[1] = Pages<GaleriController>;
		Application.levels[2] = Pages<FilmController>;
		Application.levels[3] = () => {
			var strip = Place("serit", 0, 0);
			var move = strip.AddComponent<serit>();
			move.firstPos = new Vector3(100, 100, 0);
			move.lastPos = new Vector3(900, 100, 0);
			var select = strip.AddComponent<SelectObject>();
			select.objects = new[] { "2", "3", "4" }.Select((n, i) => Button(n, 240 + 240 * i, 400)).ToArray();
			foreach (var o in select.objects) o.AddComponent<Renderer>();
			select.objectTextures = Enumerable.Range(0, 3).Select(i => Art($"objectTextures[{i}]")).ToArray();
		};

		Application.LoadNow(0);
		Application.Frame();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', 2);
			var arg = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
			case "click":
				var target = GameObject.all.FirstOrDefault(g => g.name == arg && g.active);
				Input.mousePosition = target?.transform.position ?? new Vector3(-1000, -1000, 0);
				Input.fire1 = true;
				Application.Frame();
				Input.fire1 = false;
				break;
			case "key" when Enum.TryParse<KeyCode>(arg, out var key):
				Input.key = key;
				Application.Frame();
				Input.key = null;
				break;
			case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
				// Each wait step is one frame of the fixed 0.1-second Time.deltaTime, so "wait 1"
				// runs ten frames, while a Unity player's frame time varies.
				for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Application.Frame();
				break;
			case "show":
				Console.WriteLine("level " + Application.loadedLevel);
				foreach (var g in GameObject.all) {
					var texture = g.renderer?.material.mainTexture;
					var audio = g.GetComponent<AudioSource>();
					Console.WriteLine($"{g.name} {(g.active ? "active" : "inactive")} {g.transform.position}"
						+ (texture == null ? "" : " texture " + (texture.name ?? texture.width + "x" + texture.height))
						+ (audio == null ? "" : " volume " + audio.volume));
				}
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
		}
	}
}
