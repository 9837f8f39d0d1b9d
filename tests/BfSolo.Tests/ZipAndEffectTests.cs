/*
 * Tests the zip wrapper, a remote file manager that takes its files from a zip, and the texture
 * effect helper, running frames of 0.1 s for the timed behaviour. Zips are written under the data
 * folder with SharpZipLib. An exclusive open tells whether the wrapper still holds an archive.
 */
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class ZipAndEffectTests : EngineTest
{
	public ZipAndEffectTests()
	{
		// The data folder has to exist before Zip writes into it, and a Scheduler and application
		// callbacks are present in every test.
		Directory.CreateDirectory(DataPath);
		new GameObject("Scheduler", typeof(Scheduler));
		new GameObject("Callbacks", typeof(TelralixApplicationCallback));
	}

	/// <summary>
	/// Writes a zip under the data folder from pairs of entry name and text.
	/// </summary>
	private string Zip(string name, params string[] entries)
	{
		string path = Path.Combine(DataPath, name);
		using(var zip = new ZipOutputStream(File.Create(path)))
		{
			// Entries come as pairs of name and text, with the text written as UTF-8.
			for(int i = 0; i < entries.Length; i += 2)
			{
				zip.PutNextEntry(new ZipEntry(entries[i]));
				byte[] bytes = Encoding.UTF8.GetBytes(entries[i + 1]);
				zip.Write(bytes, 0, bytes.Length);
			}
		}
		return path;
	}

	private static void Run(float seconds)
	{
		// The 0.01 margin absorbs float drift in t. Run(3.9f) runs 39 frames, where a t summed in
		// 0.1 steps could otherwise land just below 3.9 and add a fortieth.
		for(float t = 0f; t < seconds - 0.01f; t += 0.1f)
		{
			Host.RunFrame(0.1f);
		}
	}

	private static bool Held(string path)
	{
		try
		{
			// Opening read-write with no sharing throws IOException while another handle is open,
			// and that counts as held.
			File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
			return false;
		}
		catch(IOException)
		{
			return true;
		}
	}

	[Fact]
	public void ZipWrapperListsUnpacksAndDeletesEntriesAndClosesTheArchiveAfterFourIdleSeconds()
	{
		string path = Zip("bundle.zip", "data/a.txt", "alpha", "b.txt", "beta");
		var zip = new ZipWrapper(path);
		Assert.Equal(new[] { "data/a.txt", "b.txt" }, zip.GetAllFiles());
		// A bare name finds the entry inside a folder.
		Assert.Equal(new[] { "data/a.txt", "" }, new[] { zip.GetFullFileName("a.txt"), zip.GetFullFileName("c.txt") });
		string target = Path.Combine(DataPath, "out/a.txt");
		// The out folder does not exist beforehand, so the test expects unpacking to create it.
		zip.Unpack("data/a.txt", target);
		Assert.Equal("alpha", File.ReadAllText(target));
		zip.Delete("b.txt");
		Assert.Equal(new[] { "data/a.txt" }, zip.GetAllFiles());

		// After 3.9 idle seconds the archive is still open. By 4.1 s it is closed, and the
		// deletion has reached the file on disk.
		Run(3.9f);
		Assert.True(Held(path));
		Run(0.2f);
		Assert.False(Held(path));
		using(var onDisk = new ZipFile(path))
		{
			Assert.Equal(new object[] { 1L, "data/a.txt" }, new object[] { onDisk.Count, onDisk[0].Name });
		}
	}

	[Fact]
	public void AManagerTakesFilesFromAZipThroughTheZipDownloaderAndUpdatesThem()
	{
		string definitions = Path.Combine(DataPath, "definitions.xml");
		File.WriteAllText(definitions, "<remotes><remote-file-def><file-name>l1.xml</file-name><remote-version>1</remote-version><size>3</size></remote-file-def></remotes>");
		string path = Zip("pack.zip", "levels/l1.xml", "one");
		var manager = new RemoteFileManager(RemoteFileManagerDescription.CreateDefault());
		manager.AddDefinitionSource(new XmlRemoteFileDefinitionSource(definitions, -1),
			new ConstantRemoteFileRequirementStatusResolver(RemoteFileRequirementStatus.Mandatory), new ZipRemoteFileDownloader(new ZipWrapper(path)));
		manager.UpdateStatus(true);
		bool ready = false;
		manager.WaitForDownload(0f, delegate { ready = true; });
		// The file is not ready at 7.5 s, and the wait completes by 8 s.
		Run(7.5f);
		Assert.False(ready);
		Run(0.5f);
		Assert.True(ready);
		Assert.Equal("one", File.ReadAllText(manager.GetDownloadedFilePath("l1.xml")));

		// A newer version in a new zip replaces the file once the first archive was closed.
		Zip("pack.zip", "levels/l1.xml", "two");
		File.WriteAllText(definitions, File.ReadAllText(definitions).Replace("<remote-version>1", "<remote-version>2"));
		manager.UpdateStatus(true);
		// Raising the remote version to 2 makes the downloaded copy outdated, so the mandatory
		// file counts as missing until the new download finishes.
		Assert.Equal(RemoteFileManager.DownloadState.MissingMandatory, manager.State);
		Run(8f);
		Assert.Equal(RemoteFileManager.DownloadState.UpToDate, manager.State);
		Assert.Equal("two", File.ReadAllText(manager.GetDownloadedFilePath("l1.xml")));
		Assert.Equal(2, manager.GetFileDefinitionByName("l1.xml").DownloadedVersion);
		// No temporary files are left in the data folder after the update.
		Assert.Empty(Directory.GetFiles(DataPath, "tmp_*"));
	}

	[Fact]
	public void TextureEffectHelperRendersAPassOfThePlaneShowingTheTextureBackIntoIt()
	{
		var texture = new Texture2D(4, 2, TextureFormat.ARGB32, false);
		texture.SetPixel(1, 1, Color.red);
		Texture2D source = texture;
		RenderTexture target = null;
		GameObject renderPlane = null;
		// The texture is passed by ref, and afterwards it holds the rendered result rather than
		// the red source.
		TextureEffectHelper.AddEffectToTexture(ref texture,
			delegate(RenderTexture tex, GameObject plane, Camera camera)
			{
				target = tex;
				renderPlane = plane;
				// Before rendering, the render texture has the source's size and format, is not
				// yet rendered, and is the camera's target.
				Assert.Equal(new object[] { 4, 2, RenderTextureFormat.ARGB32, false, tex }, new object[] { tex.width, tex.height, tex.format, tex.rendered, camera.targetTexture });
				Assert.Equal(new Vector3(2f, 1f, 1f), plane.transform.localScale);
				Assert.Same(source, plane.GetComponent<Renderer>().sharedMaterial.mainTexture);
			},
			delegate(RenderTexture tex, GameObject plane, Camera camera) { Assert.True(tex.rendered); });
		Assert.NotNull(target);
		// The texture now holds what was rendered; the stand-in draws nothing, so it is blank.
		Assert.Equal(new Color(0f, 0f, 0f, 0f), texture.GetPixel(1, 1));
		// No render texture is left active afterwards.
		Assert.Null(RenderTexture.active);
		// The plane with its camera goes, and the render texture is back in its pool.
		Host.RunFrame(0.02f);
		Assert.True(renderPlane == null);
		// Popping by size and format returns the same texture, which shows it went back to the
		// pool.
		Assert.Same(target, RenderTexturePool.Pop(4, 2, RenderTextureFormat.ARGB32));
	}
}
