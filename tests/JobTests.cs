/*
 * Runs the built Player.dll as a child process, pipes it a script of commands on standard input
 * and checks the text it prints. PlayServing first starts a Python server stub that serves a
 * folder and prints its port, then points the player at that port through http_proxy, and kills
 * the stub once the player exits. Splitting the output on "level " makes each element one "show"
 * printout. The tests check opened links, loaded levels, object states and positions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// Each test runs the built player as a person does, behind the server stand-in, and reads what it prints.
public class JobTests {
	/// <summary>
	/// Four directories above the test build output; the stub paths and each child's working
	/// directory resolve against it.
	/// </summary>
	static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

	static Process Start(string file, string arguments, int proxyPort) {
		var info = new ProcessStartInfo(file, arguments) { WorkingDirectory = Root, RedirectStandardInput = true, RedirectStandardOutput = true };
		// The stub itself is started with 0 here, so only the player's proxy setting is
		// meaningful.
		info.Environment["http_proxy"] = "http://127.0.0.1:" + proxyPort;
		return Process.Start(info);
	}

	/// <summary>Plays the commands with the server stand-in serving www; with www null, no server answers.</summary>
	static string PlayServing(string www, params string[] commands) {
		Process server = null;
		int port;
		if (www == null) {
			// Binds port 0 to get a free port from the system, then releases it, so nothing
			// listens there and the player's requests are refused.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		} else {
			// The trailing "0" argument is passed to the stub as its port, and the stub must print
			// its actual port as its first output line, or int.Parse throws.
			server = Start("python3", "stubs/server.py " + www + " 0", 0);
			port = int.Parse(server.StandardOutput.ReadLine());
		}
		var player = Start("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"), port);
		player.StandardInput.Write(string.Join("\n", commands) + "\n");
		// Closing input ends the script; ReadToEnd returns only once the player closes its output,
		// so the player must stop at end of input.
		player.StandardInput.Close();
		var output = player.StandardOutput.ReadToEnd();
		player.WaitForExit();
		// server is null in the refused-connection case, hence the null-conditional call.
		server?.Kill();
		return output;
	}

	static string Play(params string[] commands) => PlayServing("stubs/www", commands);

	/// <summary>What each show printed, in order.</summary>
	static string[] Shows(string output) => output.Split("level ").Skip(1).ToArray();

	// Update check
	[Fact]
	public void UpdateCheckOpensTheLinkItAnswers() {
		// A temporary folder laid out as host and path, whose file text becomes the update answer.
		var www = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(www + "/acme.example/senkimsin/php");
		File.WriteAllText(www + "/acme.example/senkimsin/php/sk.php", "http://example.org/new");
		Assert.Contains("OpenURL http://example.org/new", PlayServing(www, "wait 0.2"));
	}

	[Fact]
	public void UpdateCheckAnsweringNoneOpensNothing() {
		// The default stubs/www folder answers in a way that opens nothing.
		Assert.DoesNotContain("OpenURL", Play("wait 0.2"));
	}

	[Fact]
	public void UpdateCheckFailurePrintsItsErrorAndTheMenuStillWorks() {
		// Clicking fragman after the failed check shows the menu still responds.
		var output = PlayServing(null, "wait 0.2", "click fragman");
		Assert.Contains("Connection refused", output);
		Assert.Contains("OpenURL http://www.youtube.com/watch?v=T-DQhbXdZpw", output);
	}

	// Menu to levels
	[Fact]
	public void PlayDrawsLoadingLoadsLevelThreeAndMutesTheMusic() {
		var output = Play("click oyna", "wait 0.5", "show");
		Assert.Contains("DrawTexture loadingiPhone 0 0 960 640\nLoadLevel 3", output);
		// Single also proves that exactly one show ran after the click.
		Assert.Contains("music active (0, 0, 0) volume 0.2", Shows(output).Single());
	}

	// Menu links
	[Fact]
	public void MenuLinksOpenTheirAddresses() {
		var output = Play("click fragman", "click facebook", "click twitter");
		Assert.Contains("OpenURL http://www.youtube.com/watch?v=T-DQhbXdZpw\nOpenURL http://www.facebook.com/examplefilmpage\n"
			+ "OpenURL https://twitter.com/#!/examplefilmpage", output);
	}

	// Escape
	[Fact]
	public void EscapeInTheMenuQuits() {
		var output = Play("key Escape", "show");
		Assert.Contains("Quit", output);
		Assert.Empty(Shows(output));
	}

	/// <summary>Opens the pages from the menu, pages forward, taps back and forward while each step still fetches its
	/// neighbour, and goes back to the menu. Page 3 is served as a copy of page 1.</summary>
	static void PagesForwardAndBackToTheMenu(string menuButton, string folder, string level, string first, string second) {
		var www = Directory.CreateTempSubdirectory().FullName;
		var pages = Directory.CreateDirectory(www + "/media.example/senkimsin/" + folder).FullName;
		foreach (var page in new[] { "1", "2" }) File.Copy($"{Root}/stubs/www/media.example/senkimsin/{folder}/{page}.jpg", $"{pages}/{page}.jpg");
		// Page 3 duplicates page 1, so the forward, back, forward taps land on page 3 and shows[2]
		// expects the first texture. The next back returns to page 2, and shows[3] expects the
		// second texture.
		File.Copy(pages + "/1.jpg", pages + "/3.jpg");
		var shows = Shows(PlayServing(www, "click " + menuButton, "wait 0.5", "show", "click forwardButton", "wait 0.2", "show",
			"click forwardButton", "click backButton", "click forwardButton", "show", "click backButton", "show", "click backToMenu", "wait 0.2", "show"));
		Assert.StartsWith(level, shows[0]);
		Assert.Contains("foto active (480, 320, 0) texture " + first, shows[0]);
		Assert.Contains("backButton inactive", shows[0]);
		Assert.Contains("foto active (480, 320, 0) texture " + second, shows[1]);
		Assert.Contains("backButton active", shows[1]);
		Assert.Contains("foto active (480, 320, 0) texture " + first, shows[2]);
		Assert.Contains("foto active (480, 320, 0) texture " + second, shows[3]);
		// shows[3] runs to the next "level ", so it also holds the menu click's loading draw and
		// LoadLevel 0.
		Assert.Contains("DrawTexture loadingiPhone 0 0 960 640\nLoadLevel 0", shows[3]);
		Assert.StartsWith("0", shows[4]);
	}

	// Gallery
	[Fact]
	public void GalleryPagesPhotosAndGoesBackToTheMenu() => PagesForwardAndBackToTheMenu("galeri", "fotolar", "1", "3x2", "4x3");

	[Fact]
	public void MissingPhotoShowsFailLoadAndBackPagesPastIt() {
		var shows = Shows(Play("click galeri", "wait 0.5", "click forwardButton", "wait 0.2", "click forwardButton", "wait 0.2", "show",
			"click backButton", "wait 0.2", "show"));
		// Two forward steps reach a missing photo, and one back step returns to 4x3.
		Assert.Contains("foto active (480, 320, 0) texture failLoad", shows[0]);
		Assert.Contains("foto active (480, 320, 0) texture 4x3", shows[1]);
	}

	[Fact]
	public void ForwardButtonIsHiddenAtTheLastPhoto() {
		// Twenty-three forward steps, each followed by a wait, with one show at the end.
		var forward = Enumerable.Repeat(new[] { "click forwardButton", "wait 0.2" }, 23).SelectMany(c => c);
		var shows = Shows(Play(new[] { "click galeri", "wait 0.5" }.Concat(forward).Append("show").ToArray()));
		Assert.Contains("forwardButton inactive", shows[0]);
	}

	// Script pages
	[Fact]
	public void ScriptPagesPageAndGoBackToTheMenu() => PagesForwardAndBackToTheMenu("film", "senaryo", "2", "5x4", "6x5");

	// Music
	[Fact]
	public void OneMusicObjectLivesThroughLevelLoads() {
		var shows = Shows(Play("show", "click galeri", "wait 0.5", "show", "click backToMenu", "wait 0.5", "show"));
		// Each of the three shows must contain exactly one music line at volume 0.9, so level
		// loads neither duplicate nor drop the object.
		Assert.All(shows, show => Assert.Single(Regex.Matches(show, "^music active \\(0, 0, 0\\) volume 0.9$", RegexOptions.Multiline)));
	}

	// Play, pick
	[Fact]
	public void PickedObjectShowsItsTextureAndIsGoneASecondLater() {
		var shows = Shows(Play("click oyna", "wait 0.5", "click 2", "show", "wait 1.1", "show"));
		// The leading newline anchors the name "2" to a line start, so digits inside coordinates
		// cannot match.
		Assert.Contains("\n2 active (240, 400, 0) texture objectTextures[0]", shows[0]);
		Assert.DoesNotContain("\n2 ", shows[1]);
		Assert.Contains("\n3 active", shows[1]);
	}

	// Play, strip
	[Fact]
	public void StripMovesTowardLastPosThenBack() {
		var x = Shows(Play("click oyna", "wait 0.2", "show", "wait 2.8", "show", "wait 3", "show"))
			.Select(show => int.Parse(Regex.Match(show, "serit active \\((\\d+)").Groups[1].Value)).ToArray();
		Assert.Equal(new[] { 120, 680, 160 }, x);
	}
}
