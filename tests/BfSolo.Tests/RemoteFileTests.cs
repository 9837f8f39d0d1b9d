/*
 * Runs the remote file manager end to end against a local HTTP server. A definitions XML written
 * to the data path gives each file's URL, version and size, and a resolver gives each file a
 * requirement status. UpdateStatus queues the downloads, which finish over later frames. The tests
 * check download order, progress, the state seen by callbacks, versions kept over a restart,
 * failure reports and retries, status overrides, unpacking bundled files from a zip, the XML round
 * trip, and file lookups through the resource paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;
using Status = RemoteFileRequirementStatus;

public class RemoteFileTests : EngineTest
{
	/// <summary>
	/// An HTTP server on 127.0.0.1 that serves the files it is given, fails on request and counts the requests.
	/// </summary>
	private class LocalServer : IDisposable
	{
		public readonly string Url;
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, string> files = new Dictionary<string, string>();
		private readonly Dictionary<string, int> failures = new Dictionary<string, int>();
		private readonly Dictionary<string, int> requests = new Dictionary<string, int>();

		public LocalServer()
		{
			// Binding to port 0 lets the system pick a free port. The probe is stopped so the
			// HttpListener can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread answers the requests, leaving the test thread free to run
			// frames.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Serves the text under the name, after answering 500 the given number of times.
		/// </summary>
		public void Put(string name, string text, int failFirst = 0)
		{
			// The lock on files also guards the failure and request counters, which the serving
			// thread updates.
			lock(files)
			{
				files[name] = text;
				failures[name] = failFirst;
			}
		}

		public int Count(string name)
		{
			lock(files)
			{
				int n;
				requests.TryGetValue(name, out n);
				return n;
			}
		}

		private void Serve()
		{
			while(true)
			{
				HttpListenerContext context;
				try
				{
					// GetContext throws once Dispose closes the listener, which ends the loop and
					// the thread.
					context = listener.GetContext();
				}
				catch(Exception)
				{
					return;
				}
				string name = context.Request.Url.AbsolutePath.TrimStart('/');
				string text;
				int fail;
				lock(files)
				{
					// Count takes the same lock again, which a Monitor lock allows on the thread
					// that already holds it.
					requests[name] = Count(name) + 1;
					files.TryGetValue(name, out text);
					failures.TryGetValue(name, out fail);
					// The failure counter drops on every request. So Put with failFirst 2 answers
					// 500 twice, then 200 from the third request on.
					failures[name] = fail - 1;
				}
				// The answer is 404 for a name never put, 500 while failures remain, and otherwise
				// 200 with the text. Only a 200 carries a body.
				context.Response.StatusCode = text == null ? 404 : fail > 0 ? 500 : 200;
				byte[] body = Encoding.UTF8.GetBytes(context.Response.StatusCode == 200 ? text : "");
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>
	/// The first action it makes fails at once and does not try again; the later ones download.
	/// </summary>
	private class FailFirstDownloader : WWWRemoteFileDownloader
	{
		private class FailedAction : WWWRemoteFileDownloadAction
		{
			private readonly string fileName;
			public FailedAction(RemoteFileDefinition fileDefinition) : base(fileDefinition) { fileName = fileDefinition.FileName; }
			public override void Download(DownloadSummaryDelegate onFinish)
			{
				onFinish(new RemoteFileDownloadSummary { FileName = fileName, Error = RemoteFileError.DownloadFailed });
			}
		}

		private int made;

		public override RemoteFileDownloadAction CreateDownloadAction(RemoteFileDefinition fileDefinition)
		{
			// Only the first action created fails. It calls onFinish at once with DownloadFailed,
			// without contacting the server.
			return made++ == 0 ? new FailedAction(fileDefinition) : base.CreateDownloadAction(fileDefinition);
		}
	}

	private readonly LocalServer server = new LocalServer();

	public RemoteFileTests()
	{
		// Each test gets the data directory and a scheduler object in the scene before any manager
		// is built.
		Directory.CreateDirectory(DataPath);
		new GameObject("Scheduler", typeof(Scheduler));
	}

	public override void Dispose()
	{
		server.Dispose();
		base.Dispose();
	}

	/// <summary>
	/// Writes a definitions XML; each entry is "name:version:size[:tags]", served by the local server.
	/// </summary>
	private string Definitions(params string[] entries)
	{
		var xml = new StringBuilder("<remotes>");
		foreach(string entry in entries)
		{
			// An entry splits on ':', and a fourth field, when present, becomes the tags.
			string[] p = entry.Split(':');
			xml.Append("<remote-file-def><file-name>" + p[0] + "</file-name><url>" + server.Url + p[0] + "</url><remote-version>" + p[1]
				+ "</remote-version><size>" + p[2] + "</size>" + (p.Length > 3 ? "<tags>" + p[3] + "</tags>" : "") + "</remote-file-def>");
		}
		// The path is always the same, so a later call rewrites the definitions that an existing
		// manager reads on its next UpdateStatus.
		string path = Path.Combine(DataPath, "definitions.xml");
		File.WriteAllText(path, xml.Append("</remotes>").ToString());
		return path;
	}

	private static RemoteFileManager NewManager(RemoteFileManagerDescription description, RemoteFileDefinitionSource source, Status status)
	{
		var manager = new RemoteFileManager(description);
		manager.AddDefinitionSource(source, new ConstantRemoteFileRequirementStatusResolver(status));
		return manager;
	}

	private static RemoteFileManager NewManager(string definitions, Status status)
	{
		return NewManager(RemoteFileManagerDescription.CreateDefault(), new XmlRemoteFileDefinitionSource(definitions, -1), status);
	}

	private static void RunUntil(Func<bool> done)
	{
		// Runs at most 1500 frames of 0.02 s, sleeping 4 ms each so the server and download
		// threads get time. Then it fails the test if the condition still does not hold.
		for(int i = 0; i < 1500 && !done(); i++)
		{
			Host.RunFrame(0.02f);
			Thread.Sleep(4);
		}
		Assert.True(done());
	}

	private static string Read(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	[Fact]
	public void UpdateStatusDownloadsMandatoryFirstKeepsVersionsOverARestartAndFetchesNewerOnes()
	{
		server.Put("a.txt", "alpha");
		server.Put("b.txt", "beta");
		string definitions = Definitions("a.txt:1:5", "b.txt:1:4");
		RemoteFileManager manager = NewManager(definitions, Status.Mandatory);
		// a.txt stays mandatory from the constant resolver, while the override makes b.txt
		// optional.
		manager.ReplaceResolver.SetStatus("b.txt", Status.Optional);
		manager.UpdateStatus(true);
		Assert.Equal(RemoteFileManager.DownloadState.MissingMandatory, manager.State);
		// The sizes add up to 9, so 5/9 is a.txt's share. Right after UpdateStatus, progress is
		// expected to stay within it.
		Assert.InRange(manager.GetDownloadProgress(), 0f, 5f / 9f);

		RemoteFileManager.DownloadState stateAtCallback = RemoteFileManager.DownloadState.UpToDate;
		bool ready = false;
		// The callback runs once the mandatory file is in while b.txt is still missing, so the
		// state it sees is MissingOptional.
		manager.WaitForDownload(0f, delegate { ready = true; stateAtCallback = manager.State; });
		RunUntil(() => ready);
		Assert.Equal(RemoteFileManager.DownloadState.MissingOptional, stateAtCallback);
		Assert.Equal("alpha", Read(manager.GetDownloadedFilePath("a.txt")));
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		// The downloaded file lands directly in the data path under its own name.
		Assert.Equal("beta", Read(Path.Combine(DataPath, "b.txt")));
		Assert.Equal(1f, manager.GetDownloadProgress());

		// A restart: a new scene and manager read the saved versions and download nothing.
		Host.Reset();
		// The reset drops the scene, so the scheduler has to be made again.
		new GameObject("Scheduler", typeof(Scheduler));
		manager = NewManager(definitions, Status.Mandatory);
		manager.UpdateStatus(true);
		Assert.Equal(RemoteFileManager.DownloadState.UpToDate, manager.State);
		Assert.Equal("alpha", Read(manager.GetDownloadedFilePath("a.txt")));
		bool readyAtOnce = false;
		manager.WaitForDownload(0f, delegate { readyAtOnce = true; });
		// With nothing missing, WaitForDownload calls back before it returns.
		Assert.True(readyAtOnce);

		server.Put("a.txt", "alpha 2");
		// Rewriting the definitions with version 2 for a.txt makes the next UpdateStatus see a.txt
		// as missing again.
		Definitions("a.txt:2:7", "b.txt:1:4");
		manager.UpdateStatus(true);
		Assert.Equal(RemoteFileManager.DownloadState.MissingMandatory, manager.State);
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		Assert.Equal("alpha 2", Read(manager.GetDownloadedFilePath("a.txt")));
		Assert.Equal(2, manager.GetFileDefinitionByName("a.txt").DownloadedVersion);
		// b.txt was fetched only once in the whole test, and a.txt once per version.
		Assert.Equal(new[] { 2, 1 }, new[] { server.Count("a.txt"), server.Count("b.txt") });
	}

	[Fact]
	public void AFailedDownloadIsReportedAndRetriedAndOneThatKeepsFailingHoldsTheQueueUntilItIsDropped()
	{
		// a.txt fails twice before it is served, and c.txt is never put, so it answers 404. d.txt
		// comes after c.txt in the queue.
		server.Put("a.txt", "alpha", 2);
		server.Put("b.txt", "beta");
		server.Put("d.txt", "delta");
		RemoteFileManager manager = NewManager(Definitions("a.txt:1:1", "b.txt:1:2", "c.txt:1:3", "d.txt:1:4"), Status.Mandatory);
		var errors = new List<string>();
		manager.OnError = delegate(RemoteFileManager m, RemoteFileError error, string message) { errors.Add(error + " " + message); };
		manager.UpdateStatus(true);

		// Waiting for three requests of c.txt shows it is retried. Meanwhile d.txt, queued after
		// it, is never requested.
		RunUntil(() => server.Count("c.txt") >= 3);
		Assert.Contains("DownloadFailed 404 Not Found", errors);
		Assert.Equal(3, server.Count("a.txt"));
		Assert.Equal("alpha", Read(manager.GetDownloadedFilePath("a.txt")));
		Assert.Equal("beta", Read(manager.GetDownloadedFilePath("b.txt")));
		Assert.Equal(0, server.Count("d.txt"));
		Assert.Equal(RemoteFileManager.DownloadState.MissingMandatory, manager.State);

		// Marking c.txt as Garbage takes it out of what is required, which frees the queue and
		// lets d.txt download.
		manager.ReplaceResolver.SetStatus("c.txt", Status.Garbage);
		manager.UpdateStatus(false);
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		Assert.Equal("delta", Read(manager.GetDownloadedFilePath("d.txt")));
	}

	[Fact]
	public void AFailedDownloadStartsAgainWhenTheNextUpdateAddsItAgain()
	{
		server.Put("a.txt", "alpha");
		var manager = new RemoteFileManager(RemoteFileManagerDescription.CreateDefault());
		manager.AddDefinitionSource(new XmlRemoteFileDefinitionSource(Definitions("a.txt:1:1"), -1),
			new ConstantRemoteFileRequirementStatusResolver(Status.Mandatory), new FailFirstDownloader());
		// The first update's action fails at once. The second update adds a.txt again, and its new
		// action downloads the file.
		manager.UpdateStatus(true);
		manager.UpdateStatus(false);
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		Assert.Equal("alpha", Read(manager.GetDownloadedFilePath("a.txt")));
	}

	[Fact]
	public void ProgressCountsTheFilesOfASourceWithItsOwnQueue()
	{
		server.Put("a.txt", "alpha");
		server.Put("b.txt", "beta");
		var manager = new RemoteFileManager(RemoteFileManagerDescription.CreateDefault());
		// The source gets its own queue and no downloader of its own, and the manager's progress
		// still has to cover its files.
		manager.AddDefinitionSource(new XmlRemoteFileDefinitionSource(Definitions("a.txt:1:1", "b.txt:1:3"), -1),
			new ConstantRemoteFileRequirementStatusResolver(Status.Mandatory), null, new StandardRemoteFileDownloadQueue());
		manager.UpdateStatus(true);
		// a.txt is 1 of the 4 declared bytes, which bounds the early progress.
		Assert.InRange(manager.GetDownloadProgress(), 0f, 0.25f);
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		Assert.Equal(1f, manager.GetDownloadProgress());
	}

	[Fact]
	public void BundledFilesAreUnpackedFromTheZipAndTheirVersionsRecorded()
	{
		string zipPath = Path.Combine(DataPath, "bundle.zip");
		using(var zip = new ZipOutputStream(File.Create(zipPath)))
		{
			zip.PutNextEntry(new ZipEntry("gfx/atlas.png"));
			byte[] bytes = Encoding.UTF8.GetBytes("packed atlas.png");
			zip.Write(bytes, 0, bytes.Length);
			// A compressed bundled file is a zip of its own inside the bundle.
			var inner = new MemoryStream();
			using(var level = new ZipOutputStream(inner))
			{
				level.PutNextEntry(new ZipEntry("level.xml"));
				bytes = Encoding.UTF8.GetBytes("packed level.xml");
				level.Write(bytes, 0, bytes.Length);
			}
			zip.PutNextEntry(new ZipEntry("level.xml.zip"));
			bytes = inner.ToArray();
			zip.Write(bytes, 0, bytes.Length);
		}
		new GameObject("Callbacks", typeof(TelralixApplicationCallback));
		string bundled = Path.Combine(DataPath, "bundled.xml");
		// Both files are listed as bundled at version 3, the same as their remote versions, so
		// neither needs downloading.
		File.WriteAllText(bundled, "<bundled-files><file><name>atlas.png</name><bundled-version>3</bundled-version></file>"
			+ "<file><name>level.xml</name><bundled-version>3</bundled-version></file></bundled-files>");
		RemoteFileManagerDescription description = RemoteFileManagerDescription.CreateDefault();
		description.BundledUnpacker = new ZipRemoteFileBundleUnpacker(zipPath);
		description.ApplicationVersion = 2;
		RemoteFileManager manager = NewManager(description, new XmlRemoteFileDefinitionSource(Definitions("atlas.png:3:30", "level.xml:3:70:bundled-compressed"), bundled), Status.Mandatory);
		manager.UpdateStatus(true);
		// The manager is up to date at once, without running frames or contacting the server.
		Assert.Equal(RemoteFileManager.DownloadState.UpToDate, manager.State);

		// Unpacking atlas.png on its own writes it under BUNDLED and leaves level.xml packed.
		Assert.Equal(RemoteFileError.NoError, manager.EnsureBundledFilesUnpacked("atlas.png"));
		Assert.Equal("packed atlas.png", Read(Path.Combine(DataPath, "BUNDLED/atlas.png")));
		Assert.Null(Read(manager.GetBundledFilePath("level.xml")));

		var status = new RemoteFileBundledUnpacker.AsyncUnpackStatus();
		bool finished = false;
		manager.UnpackRequiredFilesAsync(status, delegate { finished = true; });
		var second = new RemoteFileBundledUnpacker.AsyncUnpackStatus();
		manager.UnpackRequiredFilesAsync(second, null);
		// A second asynchronous unpack started while the first is running is refused with
		// IllegalOperation.
		Assert.Equal(RemoteFileError.IllegalOperation, second.Result.Error);
		RunUntil(() => finished);
		// Only level.xml is left to unpack, since atlas.png was unpacked before.
		Assert.Equal(new[] { "level.xml" }, status.Result.Unpacked);
		Assert.Equal(1f, status.Progress);
		Assert.Equal("packed level.xml", Read(manager.GetBundledFilePath("level.xml")));
		Assert.Equal(new[] { "atlas.png", "level.xml" }, Directory.GetFiles(Path.Combine(DataPath, "BUNDLED")).Select(Path.GetFileName).OrderBy(n => n));
		var database = new PlayerPrefsRemoteFileDatabase("remote_file_bundled_database");
		database.Load();
		// The unpacked versions are saved in player prefs, and the last unpack is recorded with
		// the application version, 2.
		Assert.Equal(new[] { 3, 3 }, new[] { database.GetVersion("atlas.png"), database.GetVersion("level.xml") });
		Assert.Equal(2, UserPlayerPrefs.GetInt("LAST_UNPACK_VERSION", -1));
		Assert.Equal(0, server.Count("atlas.png") + server.Count("level.xml"));
	}

	[Fact]
	public void ReplaceResolverOverridesTheSourceStatusUntilSetBackToUndefinied()
	{
		server.Put("a.txt", "alpha");
		server.Put("b.txt", "beta");
		server.Put("c.txt", "gamma");
		RemoteFileManager manager = NewManager(Definitions("a.txt:1:1", "b.txt:1:1", "c.txt:1:1"), Status.Optional);
		manager.ReplaceResolver.SetStatus("a.txt", Status.Mandatory);
		manager.ReplaceResolver.SetStatus("c.txt", Status.Locked);
		manager.UpdateStatus(true);
		Func<string, Status> status = delegate(string name) { return manager.GetFileDefinitionByName(name).RequirementStatus; };
		// The source gives every file Optional. The overrides change a.txt and c.txt, and b.txt
		// keeps the source status.
		Assert.Equal(new[] { Status.Mandatory, Status.Optional, Status.Locked }, new[] { status("a.txt"), status("b.txt"), status("c.txt") });
		RunUntil(() => manager.State == RemoteFileManager.DownloadState.UpToDate);
		// A Locked file is not downloaded.
		Assert.Equal(0, server.Count("c.txt"));

		manager.ReplaceResolver.SetStatus("a.txt", Status.Undefinied);
		manager.ReplaceResolver.SetStatus("b.txt", Status.Garbage);
		manager.UpdateStatus(false);
		// Undefinied stays stored in the override but lets the source status, Optional, apply
		// again.
		Assert.Equal(Status.Undefinied, manager.ReplaceResolver.GetStatus("a.txt"));
		Assert.Equal(Status.Optional, status("a.txt"));
		// Garbage deletes the downloaded b.txt, while a.txt keeps its file after dropping to
		// Optional.
		Assert.Null(Read(manager.GetDownloadedFilePath("b.txt")));
		Assert.Equal("alpha", Read(manager.GetDownloadedFilePath("a.txt")));
	}

	[Fact]
	public void XmlHelperWritesDefinitionsAndBundledListsAndReadsThemBack()
	{
		var full = new RemoteFileDefinition { FileName = "atlas.png", Url = "http://127.0.0.1/atlas.png", RemoteVersion = 3, Size = 12345,
			CustomType = "sprite", CustomData = "x=1", Priority = 50, MinAppVersion = 2, MD5 = "abc", IsDeprecated = true, BundledVersion = 3 };
		full.Tags.Add("bundled-compressed");
		full.Tags.Add("x");
		var plain = new RemoteFileDefinition { FileName = "b.txt", RemoteVersion = 1 };
		var list = new List<RemoteFileDefinition> { full, plain };

		// Each list is written to XML, turned back into a document and parsed, and the results are
		// compared field by field.
		List<RemoteFileDefinition> back = RemoteFileXmlHelper.ParseFileDefinitionsFromXml(XmlHelper.XmlDoString(RemoteFileXmlHelper.GenerateXmlDefinition(list)));
		Assert.Equal(2, back.Count);
		RemoteFileDefinition a = back[0];
		// Every field survives the round trip, and the status read back is Garbage.
		Assert.Equal(new object[] { "atlas.png", "http://127.0.0.1/atlas.png", 3, 12345L, "sprite", "x=1", 50, 2, "abc", true, Status.Garbage, "bundled-compressed;x" },
			new object[] { a.FileName, a.Url, a.RemoteVersion, a.Size, a.CustomType, a.CustomData, a.Priority, a.MinAppVersion, a.MD5, a.IsDeprecated, a.RequirementStatus, string.Join(";", a.Tags.ToArray()) });
		// An entry with only a name and a version reads back with the default priority,
		// MinAppVersion -1, not deprecated and no tags.
		Assert.Equal(new object[] { "b.txt", 1, RemoteFileDefinition.DefaultPriority, -1, false, 0 },
			new object[] { back[1].FileName, back[1].RemoteVersion, back[1].Priority, back[1].MinAppVersion, back[1].IsDeprecated, back[1].Tags.Count });

		Dictionary<string, int> bundled = RemoteFileXmlHelper.ParseBundledXml(XmlHelper.XmlDoString(RemoteFileXmlHelper.GenerateXmlBundled(list)));
		// Only the definition that has a BundledVersion appears in the bundled list.
		Assert.Equal(new[] { "atlas.png" }, bundled.Keys);
		Assert.Equal(3, bundled["atlas.png"]);
	}

	[Fact]
	public void WWWHelperAndTheTextReaderFindAFileInTheResourcePathsOrReportFalse()
	{
		Directory.CreateDirectory(Path.Combine(DataPath, "BUNDLED"));
		File.WriteAllText(Path.Combine(DataPath, "BUNDLED/notes.txt"), "hello");
		server.Put("remote.txt", "from server");
		var results = new List<string>();
		WWWHelper.WWWObtainedDelegate record = delegate(bool success, WWW www) { results.Add(success + " " + (www == null ? "null" : www.text)); };
		// With no paths given, the lookup is expected to find the file in the BUNDLED folder of
		// the data path.
		WWWHelper.GetWWW("notes.txt", record);
		RunUntil(() => results.Count == 1);
		WWWHelper.GetWWW("missing.txt", record);
		RunUntil(() => results.Count == 2);
		// Given a path list, the file that is missing from the first path is fetched from the
		// second, the server URL.
		WWWHelper.GetWWW("remote.txt", new[] { Path.Combine(DataPath, "BUNDLED"), server.Url }, record);
		RunUntil(() => results.Count == 3);
		Assert.Equal(new[] { "True hello", "False null", "True from server" }, results);

		UniversalPathTextFileReader.ReadFileFromAllAvailableDestinations("notes.txt", delegate(bool success, string text) { results.Add(success + " " + text); });
		UniversalPathTextFileReader.ReadFileFromAllAvailableDestinations("missing.txt", delegate(bool success, string text) { results.Add(success + " " + (text ?? "null")); });
		// The reader calls back before it returns, so no frames are run between the calls and this
		// check.
		Assert.Equal(new[] { "True hello", "False null" }, results.GetRange(3, 2));
	}
}
