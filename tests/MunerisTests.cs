/*
 * Each test writes JSON into its own envars and messages files, then launches the host on Android
 * with a Script whose first step points Manager.ServerURL at a server started from those two
 * files. Later steps run frames, call game code directly or wait, in real time, for the server's
 * answers to take effect. Results are read from the host's printed output, from the text of
 * Engine.Device, from MunerisServer.Received and from PlayerPref. The constructor seeds empty
 * defaults that a test may overwrite before calling Run, and Dispose removes everything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Muneris;
using UnityEngine;
using Xunit;

/// <summary>
/// What the game asks of Muneris, each through a launch of the host with the Muneris server
/// stand-in on the loopback address, fed with this test's envars and messages files.
/// </summary>
public class MunerisTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own directory and its own
	/// pair of files.
	/// </summary>
	readonly string dir = Directory.CreateTempSubdirectory("muneris-").FullName;
	string EnvarsFile { get { return Path.Combine(dir, "envars.json"); } }
	string MessagesFile { get { return Path.Combine(dir, "messages.json"); } }

	public MunerisTests()
	{
		// An empty object and an empty array are the defaults: EmptyEnvarsChangeNothing relies on
		// "{}" giving no changes, and tests that write nothing get an empty inbox.
		File.WriteAllText(EnvarsFile, "{}");
		File.WriteAllText(MessagesFile, "[]");
	}

	public void Dispose()
	{
		// Recursive, because both files are still in the directory when the test ends.
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// A launch as HostRun's (its statics reset first) fed by the script, whose Manager posts to a
	/// server stand-in serving this test's files: started before the first frame, where
	/// PluginsController starts Muneris, in place of the host's.
	/// </summary>
	string Run(Func<Script, Script> steps)
	{
		// Runs before the script is built and the host starts, so each launch, including the
		// second launch in one test, begins from the reset statics.
		HostRun.ResetStatics();
		// The Action is the first queued step, so it runs on the host's first ReadLine, before any
		// frame, which is where the server URL must already be set.
		Script script = steps(new Script().Do(() => Manager.ServerURL = MunerisServer.Start(EnvarsFile, MessagesFile)));
		StringWriter output = new StringWriter();
		// Android matters: HeaderFillsEverySection casts header.app to AndroidAppData.
		Host.Run(new[] { "--platform", "Android" }, script, output);
		return output.ToString();
	}

	/// <summary>
	/// Waits search this text, since device calls such as FlurryInterface.initialize land there
	/// before the test asserts on the output.
	/// </summary>
	static string Device { get { return Engine.Device.ToString(); } }

	/// <summary>
	/// Counts every request of that method the server has received, so a failed request and each of
	/// its retries count separately.
	/// </summary>
	static int Asked(string method) { return MunerisServer.Received.Count(m => m == method); }

	static void Press(string screen, string button)
	{
		// Looks the screen's type up by name in the game's assembly and takes its live instance in
		// the scene.
		MonoBehaviour owner = (MonoBehaviour)UnityEngine.Object.FindObjectOfType(typeof(Game).Assembly.GetType(screen));
		// Reads the screen's private instance field holding the button, then passes it to
		// DownHandler as a press would, without any tap coordinates.
		object btn = owner.GetType().GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		owner.GetType().GetMethod("DownHandler").Invoke(owner, new[] { btn });
	}

	[Fact]
	public void EnvarsAnswerReachesFlurryAndMoreapps()
	{
		// The {deviceID} placeholder in the URL must come out as SystemInfo.deviceUniqueIdentifier
		// in the printed url line.
		File.WriteAllText(EnvarsFile, "{\"flurry\": {\"apiKey\": \"key-2\"}, \"moreapps\": {\"url\": \"http://apps.example/?d={deviceID}\"}}");
		string output = Run(s => s
			.WaitFor(() => Device.Contains("FlurryInterface.initialize(\"key-2\""))
			.Do(() => Manager.ShowMoreApps(null)));
		Assert.Contains("url: http://apps.example/?d=" + SystemInfo.deviceUniqueIdentifier, output);
	}

	[Fact]
	public void EmptyEnvarsChangeNothing()
	{
		// Waits for the one envars request, then 300 ms more, so any late reinitialisation would
		// show; initialize must still appear only once, the launch's own.
		string output = Run(s => s.WaitFor(() => Asked("getEnvars") == 1).Pause(300));
		Assert.Single(output.Split('\n'), line => line.Contains("FlurryInterface.initialize("));
	}

	[Fact]
	public void FailedEnvarsRequestIsRetriedThreeTimesThenDropped()
	{
		// With the file gone every envars request fails: 1 first request plus 3 retries gives 4,
		// and the 300 ms pause checks that no fifth one comes.
		File.Delete(EnvarsFile);
		Run(s => s.WaitFor(() => Asked("getEnvars") == 4).Pause(300));
		Assert.Equal(4, Asked("getEnvars"));
	}

	[Fact]
	public void InboxCreditReachesEpointsOnce()
	{
		// m1 is a credit of 100; m2 is a text message.
		File.WriteAllText(MessagesFile, "[{\"id\": \"m1\", \"ty\": \"c\", \"subj\": \"Points\", \"body\": {\"credits\": 100}},"
			+ " {\"id\": \"m2\", \"ty\": \"t\", \"subj\": \"News\", \"body\": {\"text\": \"hello\"}}]");
		// Read at frame 1, so the credit is measured against the balance the launch started with.
		int before = 0;
		// After the credit arrives, 300 more frames and at least 3 readMessages requests check
		// that reading the inbox again does not credit m1 twice.
		Run(s => s
			.Do("frames 1")
			.Do(() => { before = PlayerPref.GetInt("Epoints"); Game.State = States.Title; Game.TitleState = TitleStates.Upgrades; })
			.Do("frames 150")
			.WaitFor(() => PlayerPref.GetInt("Epoints") == before + 100)
			.Do("frames 300")
			.WaitFor(() => Asked("readMessages") >= 3)
			.Pause(300));
		Assert.Equal(before + 100, PlayerPref.GetInt("Epoints"));
		// The text message was not asked for, so it stays queued.
		Assert.Contains("\"m2\"", File.ReadAllText(MessagesFile));
	}

	[Fact]
	public void UnpaidPurchaseRunsPurchaseFailed()
	{
		// Setting UltraFail and pressing Yes starts a purchase; with no AppStore.PayNext the store
		// answers unpaid and the screen returns to Select.
		string output = Run(s => s
			.Do("frames 1")
			.Do(() => { Game.State = States.Title; Game.TitleState = TitleStates.Upgrades; Game.UpgradeState = UpgradeStates.UltraFail; })
			.Do("frames 1")
			.Do(() => Press("Upgrade", "btnYes"))
			.Do("frames 1"));
		Assert.Contains("-> unpaid", output);
		Assert.Equal(UpgradeStates.Select, Game.UpgradeState);
	}

	[Fact]
	public void PaidPurchaseUnlocksAndTurnsAdsOff()
	{
		// AppStore.PayNext makes the store pay this purchase; the later LoadTakeover must print no
		// loadInterstitial because the purchase turned ads off.
		string output = Run(s => s
			.Do("frames 1")
			.Do(() => { Game.State = States.Title; Game.TitleState = TitleStates.Upgrades; Game.UpgradeState = UpgradeStates.UltraFail; })
			.Do("frames 1")
			.Do(() => { AppStore.PayNext(); Press("Upgrade", "btnYes"); })
			.Do("frames 1")
			.Do(() => Manager.LoadTakeover("featured", null)));
		Assert.Contains("-> paid", output);
		Assert.Equal(UpgradeStates.Success, Game.UpgradeState);
		Assert.True(Game.GetBool("World3Unlocked"));
		Assert.False(PluginsController.adsEnabled());
		Assert.DoesNotContain("loadInterstitial", output);
	}

	[Fact]
	public void MoreAppsPageOrHiddenWhenDisabled()
	{
		// "frames 2\nshow" is split by Do(string) into two host commands.
		string output = Run(s => s
			.Do("frames 1")
			.Do(() => { Game.State = States.Title; Game.TitleState = TitleStates.Extras; })
			.Do("frames 2\nshow")
			.Do(() => Press("Extras", "btnMore")));
		Assert.Contains("btn_More_N.png", output);
		Assert.Contains("/moreapps/android/?device=" + SystemInfo.deviceUniqueIdentifier + "&app=com.example.maze", output);

		// The second launch reuses the same directory, now with More Apps disabled in the envars.
		File.WriteAllText(EnvarsFile, "{\"moreapps\": {\"enabled\": false}}");
		output = Run(s => s
			.Do("frames 1")
			.Do(() => { Game.State = States.Title; Game.TitleState = TitleStates.Extras; })
			.WaitFor(() => !Manager.IsMoreAppsEnabled())
			.Do("frames 2\nshow"));
		Assert.DoesNotContain("btn_More_N.png", output);
	}

	[Fact]
	public void TakeoverZoneIsMappedByFlurryConfig()
	{
		File.WriteAllText(EnvarsFile, "{\"flurry\": {\"takeovers\": {\"zones\": {\"featured\": \"maze-end\"}}}}");
		// The first initialize comes from the launch, the second from the envars answer carrying
		// the zone map; LoadTakeover("featured") is only called after the second.
		string output = Run(s => s
			.WaitFor(() => Device.Split('\n').Count(line => line.Contains("FlurryInterface.initialize(")) == 2)
			.Do(() => Manager.LoadTakeover("featured", null)));
		Assert.Contains("FlurryInterface.loadInterstitial(\"maze-end\")", output);
	}

	[Fact]
	public void EventParametersAndSessionsReachFlurry()
	{
		// The parameters are printed as key=value pairs joined by ";" in the dictionary's order;
		// "pause\nresume" must end the session and then begin a new one after it.
		string output = Run(s => s
			.Do("frames 1")
			.Do(() => Manager.LogEvent("level", new Dictionary<string, object> { { "world", 2 }, { "stage", 3 } }))
			.Do("pause\nresume"));
		Assert.Contains("FlurryInterface.logEvent(\"level\", \"world=2;stage=3\", false, false)", output);
		int end = output.IndexOf("FlurryInterface.endSession()");
		Assert.True(end > 0 && output.IndexOf("FlurryInterface.beginSession()", end) > end);
	}

	[Fact]
	public void HeaderFillsEverySection()
	{
		// One frame is enough for the launch to have run, so every section of the header is filled
		// and its JSON holds no null.
		Run(s => s.Do("frames 1"));
		JSONHeader header = JSONHeader.BuildHeader();
		Assert.DoesNotContain("null", LitJson.JsonMapper.ToJson(header));
		Assert.Equal("com.example.maze", ((AndroidAppData)header.app).packageName);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, header.user.deviceId);
	}
}

/// <summary>
/// The host's commands, with steps between them: code run at that point, and waits in real time
/// (the server's answers come over the network) that run single frames until their condition
/// holds, five seconds at most.
/// </summary>
public class Script : TextReader
{
	/// <summary>
	/// Holds three kinds of step in order: a string is a host command, an Action is run, and a
	/// Func&lt;bool&gt; is a wait.
	/// </summary>
	readonly Queue<object> steps = new Queue<object>();
	/// <summary>
	/// When the wait at the head of the queue was first found false; null while no wait is failing.
	/// </summary>
	DateTime? waitingSince;

	public Script Do(string commands)
	{
		// Each line becomes its own command, because the host reads one command per ReadLine.
		foreach (string line in commands.Split('\n')) steps.Enqueue(line);
		return this;
	}

	public Script Do(Action action)
	{
		steps.Enqueue(action);
		return this;
	}

	public Script WaitFor(Func<bool> condition)
	{
		steps.Enqueue(condition);
		return this;
	}

	/// <summary>Runs frames for that many milliseconds, letting late answers come in.</summary>
	public Script Pause(int milliseconds)
	{
		DateTime? until = null;
		// until is set on the first check, so the pause counts from when the step is reached, not
		// from when the script is built; like every wait it also falls under the 5 second limit.
		return WaitFor(() => DateTime.UtcNow > (until ??= DateTime.UtcNow.AddMilliseconds(milliseconds)));
	}

	/// <summary>
	/// Hands the host one command per call: Actions and satisfied waits are consumed on the spot,
	/// and a failing wait stays at the head and returns a single frame so the game advances while
	/// the network answers.
	/// </summary>
	public override string ReadLine()
	{
		while (steps.Count > 0)
		{
			object step = steps.Peek();
			if (step is string line) { steps.Dequeue(); return line; }
			if (step is Action action) { steps.Dequeue(); action(); continue; }
			// Any step that is neither string nor Action was enqueued by WaitFor and is a
			// Func<bool>.
			if (((Func<bool>)step)()) { steps.Dequeue(); waitingSince = null; continue; }
			waitingSince ??= DateTime.UtcNow;
			// The 5 seconds are counted from the first failed check of this wait, and the
			// exception leaves through Host.Run into the test.
			if (DateTime.UtcNow - waitingSince > TimeSpan.FromSeconds(5)) throw new TimeoutException("a wait of the script never ended");
			Thread.Sleep(5);
			return "frames 1";
		}
		// null tells the reader the input has ended once every step is used.
		return null;
	}
}
