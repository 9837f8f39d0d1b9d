/*
 * Tests the Telralix debug console through a scene built in code. A GUI host draws its top bar,
 * its pages and a Close button, a sample page records what it is asked to draw, and the engine
 * host delivers the clicks. Further tests cover uploading a report to a small FTP server on
 * loopback that runs on a background thread, the profiler's nested timers and flattened report,
 * material sharing by the runtime optimizer, and the relaying of application callbacks. The
 * console tests use the scene the constructor builds, which has already run one frame before each
 * test body.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class TelralixTests : EngineTest
{
	/// <summary>
	/// A page of the console that writes down what it is asked to show.
	/// </summary>
	private class SampleDebugger : TelralixDebugger
	{
		/// <summary>
		/// Each page draw adds "page " plus the rect height, and each options draw adds "options",
		/// in call order.
		/// </summary>
		public readonly List<string> Log = new List<string>();
		/// <summary>
		/// When set, the page asks the system to close the console when it is opened, as
		/// LeavingDebuggerClosesTheConsole checks.
		/// </summary>
		public bool Leave;

		public override bool HasOptions() { return true; }
		public override void ShowOptions() { Log.Add("options"); }
		public override void ShowDebugger(Rect rect) { Log.Add("page " + rect.height); }
		public override bool ShouldLeaveTelralixSystemOnOpenDebugger() { return Leave; }
		public override string GetAdditionalData() { return "extra"; }
	}

	private class NickOptions : TelralixDebugSystemProjectOptions
	{
		/// <summary>
		/// This nick begins the uploaded file name checked in the FTP test.
		/// </summary>
		public override string GetUserNick() { return "tester"; }
	}

	/// <summary>
	/// The console host the game's scene would hold: the top bar, the page while open, and a Close button.
	/// </summary>
	private class ConsoleHost : MonoBehaviour
	{
		public TelralixDebugSystem System;
		public bool Open;

		/// <summary>
		/// The order matters. The top bar comes first and its action can open or close the console,
		/// the Close button is drawn only while open, and the page comes last, so a close in this
		/// pass draws no page. The !Open check makes OnDebugMenuOpen run only on the change to
		/// open.
		/// </summary>
		private void OnGUI()
		{
			TelralixDebugSystem.OpenAction action = System.ShowTopMenu(GUI.skin.button, new Vector2(40f, 20f));
			if(action == TelralixDebugSystem.OpenAction.Open && !Open)
			{
				Open = true;
				System.OnDebugMenuOpen();
			}
			if(Open && (action == TelralixDebugSystem.OpenAction.Close || GUILayout.Button("Close", GUI.skin.button)))
			{
				Open = false;
				System.OnDebugMenuClosed();
			}
			if(Open)
			{
				// This 1000-pixel height is what SampleDebugger logs as "page 1000".
				System.ShowMenu(new Rect(0f, 0f, 720f, 1000f));
			}
		}
	}

	private TelralixDebugSystem system;
	private SampleDebugger sample;
	private ConsoleHost console;

	public TelralixTests()
	{
		var root = new GameObject("Scene");
		// The root stays inactive while everything is added and wired, so the components' Awake
		// runs only on activation below, after the executors, debuggers and host are set.
		root.SetActive(false);
		new GameObject("Loading", typeof(Loading)).transform.parent = root.transform;
		// Loading gets an executor here, and its IsBlocking is what the console tests read as
		// input blocking.
		root.GetComponentsInChildren<Loading>(true)[0].Executors = new LoadingExecutor[] { new GameObject("Invisible").AddComponent<InvisibleLoadingExecutor>() };
		var debug = new GameObject("Debug");
		debug.transform.parent = root.transform;
		system = debug.AddComponent<TelralixDebugSystem>();
		sample = debug.AddComponent<SampleDebugger>();
		// The Debuggers array holds only the main options page, while the sample page sits as a
		// component on the same object.
		system.Debuggers = new TelralixDebugger[] { debug.AddComponent<TelralixMainDebugOptions>() };
		debug.AddComponent<TelralixDebugSenderFTP>();
		debug.AddComponent<NickOptions>();
		console = new GameObject("Console").AddComponent<ConsoleHost>();
		console.System = system;
		console.transform.parent = root.transform;
		root.SetActive(true);
		Host.RunFrame(0.02f);
	}

	private static void Click(string label)
	{
		// Clicks the GUI button with that label, then runs a frame so the click's effects are in
		// place when the test checks.
		Host.ClickGUI(label);
		Host.RunFrame(0.02f);
	}

	[Fact]
	public void ConsoleOpensPagesShowsOptionsAndSavesTheInputBlock()
	{
		// After the first frame the debug system's own object is inactive, while the console host
		// still draws its top bar.
		Assert.False(system.gameObject.activeSelf);
		Click("Main options");
		// Clicking Main options leaves the console closed, while clicking Sample opens it.
		Assert.False(console.Open);
		Click("Sample");
		Assert.True(console.Open);
		Assert.True(Loading.IsBlocking);
		Assert.Equal(new[] { "page 1000" }, sample.Log);
		Click("Options");
		Assert.Equal(new[] { "page 1000", "options" }, sample.Log);
		Click("Block input on debug");
		// With a fallback of 1, this passes only if the toggle really stored 0 under that key.
		Assert.Equal(0, PlayerPrefs.GetInt("TELRALIX_DEBUG_BLOCK_INPUT_ON_DEBUG", 1));
		Click("Close");
		Assert.False(Loading.IsBlocking);
		Click("Sample");
		Assert.True(console.Open);
		// With the saved setting off, reopening the console no longer blocks input.
		Assert.False(Loading.IsBlocking);
	}

	[Fact]
	public void LeavingDebuggerClosesTheConsole()
	{
		Click("Sample");
		sample.Leave = true;
		sample.Log.Clear();
		// Sample is clicked while its page is already open. With Leave set, the console closes and
		// the page is never drawn.
		Click("Sample");
		Assert.False(console.Open);
		Assert.False(Loading.IsBlocking);
		Assert.Empty(sample.Log);
	}

	/// <summary>
	/// An FTP server on 127.0.0.1 that keeps one uploaded file.
	/// </summary>
	private class FtpServer
	{
		/// <summary>
		/// Port 0 lets the system pick a free loopback port, which Port reads back.
		/// </summary>
		private readonly TcpListener control = new TcpListener(IPAddress.Loopback, 0);
		public string Path, Body, User;
		public readonly Thread Thread;

		public int Port { get { return ((IPEndPoint)control.LocalEndpoint).Port; } }

		public FtpServer()
		{
			control.Start();
			Thread = new Thread(Serve);
			Thread.IsBackground = true;
			Thread.Start();
		}

		/// <summary>
		/// Serves a single control connection with minimal FTP replies: USER records the name, PASV
		/// opens a data listener, STOR reads the whole upload, QUIT ends the session, and any other
		/// command gets 200. Leaving the loop stops the listener and lets the thread end, which is
		/// what the test's Join waits for.
		/// </summary>
		private void Serve()
		{
			using(TcpClient client = control.AcceptTcpClient())
			{
				var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
				var writer = new StreamWriter(client.GetStream(), Encoding.ASCII);
				writer.AutoFlush = true;
				writer.Write("220 ready\r\n");
				TcpListener data = null;
				string line;
				while((line = reader.ReadLine()) != null)
				{
					string verb = line.Split(' ')[0].ToUpperInvariant();
					string arg = line.Length > verb.Length ? line.Substring(verb.Length + 1) : "";
					if(verb == "USER") { User = arg; writer.Write("331 password\r\n"); }
					else if(verb == "PASS") writer.Write("230 logged in\r\n");
					else if(verb == "PWD") writer.Write("257 \"/\"\r\n");
					else if(verb == "PASV")
					{
						data = new TcpListener(IPAddress.Loopback, 0);
						data.Start();
						int p = ((IPEndPoint)data.LocalEndpoint).Port;
						// The passive reply sends the port as two bytes. Port 50000 goes out as
						// 195,80, since 195 × 256 + 80 = 50000.
						writer.Write("227 Entering Passive Mode (127,0,0,1," + (p / 256) + "," + (p % 256) + ")\r\n");
					}
					else if(verb == "STOR")
					{
						writer.Write("150 open\r\n");
						// STOR relies on an earlier PASV. The client connects to that data
						// listener, and the upload ends when it closes the connection.
						using(TcpClient d = data.AcceptTcpClient())
						{
							// The body is read as UTF-8 so the non-ASCII character the test sends
							// survives.
							Body = new StreamReader(d.GetStream(), Encoding.UTF8).ReadToEnd();
						}
						data.Stop();
						Path = arg;
						writer.Write("226 stored\r\n");
					}
					else if(verb == "QUIT") { writer.Write("221 bye\r\n"); break; }
					else writer.Write("200 ok\r\n");
				}
			}
			control.Stop();
		}
	}

	[Fact]
	public void SendDataUploadsTheNamedReportToTheFtpServer()
	{
		var server = new FtpServer();
		var sender = system.GetComponent<TelralixDebugSenderFTP>();
		// Both addresses point at the local server, so the upload goes there whichever one the
		// sender picks.
		sender.FTP_AddressWhenEditor = sender.FTP_AddressWhenDevice = "ftp://127.0.0.1:" + server.Port + "/";
		system.SendData("report", "donn\u00e9es");
		// The server thread ends only after QUIT or a closed connection, so joining it waits for
		// the whole upload, bounded at five seconds.
		Assert.True(server.Thread.Join(5000));
		Assert.Equal("<FTP_USERNAME>", server.User);
		// The file name is the nick, then the report name, then a timestamp of letter-tagged
		// numbers, and leading slashes are allowed.
		Assert.Matches(@"^/*tester_report_y\d{4}m\d+d\d+h\d+m\d+s\d+m\d+$", server.Path);
		// The body is the sample page's additional data, a newline, and then the sent text.
		Assert.Equal("extra\ndonn\u00e9es", server.Body);
	}

	[Fact]
	public void ProfilerListsNestedSectionsWithSumAndCount()
	{
		TelralixProfiler.ResetMainProfiler("Main");
		TelralixProfiler p = TelralixProfiler.MainProfiler;
		// This opens the root-level Frame timer. Further Frame timers are then started one level
		// down under Update, so the same name yields a separate row per level.
		int outer = p.StartTimer("Frame");
		p.IncreaseLevel("Update");
		for(int i = 0; i < 2; i++)
		{
			p.StartTimer("Frame");
			int inner = p.StartTimer("AI");
			Thread.Sleep(20);
			p.StopTimer(inner);
			// Stopping by name ends the Update-level Frame and leaves the outer one running under
			// its id.
			p.StopTimer("Frame");
		}
		p.DecreateLevel();
		p.IncreaseLevel("Draw");
		p.StopTimer("Frame");
		p.StopTimer(outer);
		string[] lines = p.GetFlattenDataString((a, b) => string.CompareOrdinal(a.FullName, b.FullName)).Split('\n');
		List<ProfileTimerData> rows = p.GetFlatData();
		rows.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
		Assert.Equal(new[] { "Main/Frame", "Main/Update/AI", "Main/Update/Frame" }, rows.ConvertAll(r => r.FullName));
		// Counts are samples per row: the outer Frame ran once, and each inner timer ran twice.
		Assert.Equal(new[] { 1, 2, 2 }, rows.ConvertAll(r => r.Values.Count));
		// Sums nest. AI slept 2 × 20 ms, so its sum is at least 0.04 s, its enclosing Frame is at
		// least that, and the outer Frame is at least both.
		Assert.True(rows[1].Sum >= 0.04f && rows[2].Sum >= rows[1].Sum && rows[0].Sum >= rows[2].Sum);
		Assert.Equal(string.Format("{0,-17} {1,-10} {2,-10}  {3}", "Main/Update/AI", rows[1].Sum, 2, rows[1].GetValuesString()), lines[1].TrimEnd('\r'));
	}

	[Fact]
	public void OptimizerSharesOneMaterialPerShaderInAScope()
	{
		var optimizer = new TelralixRuntimeOptimizer();
		// The first delegate matches when the stored tag equals the first letter of the name, the
		// second leaves out the object named skip, and the third stores that first letter as the
		// tag.
		optimizer.AddMaterialCacheScope("level", (go, m, args) => (string)args["tag"] == go.name.Substring(0, 1), go => go.name != "skip", (go, m, args) => args["tag"] = go.name.Substring(0, 1));
		var renderers = new List<Renderer>();
		foreach(string name in new[] { "a1", "a2", "b1", "a3", "skip" })
		{
			var r = new GameObject(name).AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find(name == "a3" ? "Other" : "Sprites/Default"));
			renderers.Add(r);
			optimizer.CacheMaterial("level", r.gameObject);
			// No scope named none was added, and the asserts show these calls leave the materials
			// as the level scope set them.
			optimizer.CacheMaterial("none", r.gameObject);
		}
		Material a = renderers[0].sharedMaterial;
		Assert.Same(a, renderers[1].sharedMaterial);
		Assert.NotSame(a, renderers[2].sharedMaterial);
		// b1 has a different tag, a3 a different shader, and skip is filtered out, so none of them
		// share a1's material.
		Assert.NotSame(a, renderers[3].sharedMaterial);
		Assert.NotSame(a, renderers[4].sharedMaterial);
		var late = new GameObject("b2").AddComponent<MeshRenderer>();
		late.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		optimizer.CacheMaterial("level", late.gameObject);
		// A later object with tag b and the same shader takes the material cached for b1.
		Assert.Same(renderers[2].sharedMaterial, late.sharedMaterial);
	}

	[Fact]
	public void ApplicationCallbacksRelayUpdatePauseLogAndMemoryWarnings()
	{
		new GameObject("Callbacks").AddComponent<TelralixApplicationCallback>();
		TelralixApplicationCallback callbacks = TelralixApplicationCallback.Instance;
		var log = new List<string>();
		ActionDelegate once = null;
		// The callback removes itself during its own update call, so it is logged only on the
		// first frame.
		once = delegate { log.Add("once"); callbacks.RemoveOnUpdate(once); };
		callbacks.AddOnUpdate(once);
		callbacks.AddOnUpdate(delegate { log.Add("update"); });
		callbacks.AddOnApplicationPause(paused => log.Add("pause " + paused));
		callbacks.AddOnUnityLogCallback((text, stack, type) => log.Add(type + " " + text));
		callbacks.AddOnMemoryWarningCallback(delegate { log.Add("memory"); });
		Host.RunFrame(0.02f);
		Host.RunFrame(0.02f);
		Host.Pause(true);
		Debug.Log("hello");
		callbacks.ReceivedMemoryWarning();
		// Frame one logs once and update, frame two only update, and the pause, log message and
		// memory warning arrive straight away in call order, with no frame run in between.
		Assert.Equal(new[] { "once", "update", "update", "pause True", "Log hello", "memory" }, log);
	}
}
