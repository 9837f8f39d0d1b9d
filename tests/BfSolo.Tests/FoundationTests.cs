/*
 * Unit tests for the shared helpers, each run on the EngineTest host. They cover length-prefixed
 * string encoding, integer encryption and a list that stores encrypted values, a lock held by
 * several owners, and wrapping and shortening text on tk2d text meshes. They also cover number and
 * time formatting, saving and restoring transform properties, Unix time and list helpers, an XML
 * map and persisted player prefs. Text tests measure the rendered width through the Renderer
 * bounds after each change of text. The prefs test uses Host.Reset to act as a restart.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Xunit;

public class FoundationTests : EngineTest
{
	[Fact]
	public void StringEncoderArraysRoundTrip()
	{
		// Each element is written as its length, a semicolon, then its characters, so "ab" gives
		// "2;ab" and "" gives "0;".
		Assert.Equal("2;ab0;", StringEncoder.EncodeStringArray("ab", ""));
		// The length is read first, so separators inside an element count as content: "5;" takes
		// the five characters "x;3;y" whole, then "0;" yields the empty string.
		Assert.Equal(new[] { "x;3;y", "" }, StringEncoder.DecodeStringArray("5;x;3;y0;"));
		Assert.Equal(new[] { 1, -20, 300 }, StringEncoder.DecodeIntArray(StringEncoder.EncodeIntArray(1, -20, 300)));
		Assert.Equal(new[] { 0.5f, -2.25f }, StringEncoder.DecodeFloatArray(StringEncoder.EncodeFloatArray(0.5f, -2.25f)));
		Assert.Equal(new byte[] { 0, 7, 255 }, StringEncoder.DecodeByteArray(StringEncoder.EncodeByteArray(0, 7, 255)));
		var date = new DateTime(2024, 3, 5, 9, 7, 3, DateTimeKind.Utc);
		// DateTime equality compares ticks only, so this checks the instant and not the Kind.
		Assert.Equal(date, StringEncoder.DecodeDateTime(StringEncoder.EncodeDateTime(date)));
		Assert.Equal(new Vector3(1.5f, -2f, 3f), StringEncoder.DecodeVector3(StringEncoder.EncodeVector3(new Vector3(1.5f, -2f, 3f))));
		// Only x and y are encoded, so the z of 9 comes back as 0.
		Assert.Equal(new Vector3(4f, 5f, 0f), StringEncoder.DecodeVector2(StringEncoder.EncodeVector2(new Vector3(4f, 5f, 9f))));
		// The value is above the int range, which shows the encoding keeps all 64 bits.
		Assert.Equal(1234567890123L, StringEncoder.DecodeLong(StringEncoder.EncodeLong(1234567890123L)));
	}

	[Fact]
	public void EncryptedValuesDecryptWithTheirPassword()
	{
		// Encrypt and Decrypt come with a string password and with an int key, and each value must
		// be decrypted with the key it was encrypted with.
		int secret = TelralixEncrypter.Encrypt(42, "password");
		Assert.NotEqual(42, secret);
		Assert.Equal(42, TelralixEncrypter.Decrypt(secret, "password"));
		Assert.Equal(7, TelralixEncrypter.Decrypt(TelralixEncrypter.Encrypt(7, 2344), 2344));

		// The list takes the encrypt and decrypt functions as delegates, and from outside it must
		// behave like a plain List<int>.
		var list = new EncryptedList<int>(TelralixEncrypter.Encrypt, TelralixEncrypter.Decrypt);
		list.AddRange(new[] { 5, 6, 7, 8 });
		// Trace: 5,6,7,8 becomes 5,10,6,7,8 after the insert, then 5,10,6,8 once 7 is removed, so
		// IndexOf(6) is 2.
		list.Insert(1, 10);
		list.Remove(7);
		Assert.Equal(4, list.Count);
		Assert.Equal(new[] { 5, 10, 6, 8 }, new[] { list[0], list[1], list[2], list[3] });
		Assert.Equal(2, list.IndexOf(6));
	}

	[Fact]
	public void LockTestPasses()
	{
		// CaptureLog runs the delegate and returns what it logged, and LockTest.Test reports its
		// verdict as a log line.
		string log = CaptureLog(LockTest.Test);
		Assert.Contains("Lock test: PASS", log);
	}

	[Fact]
	public void LockCallsBackWhenTheLastOwnerReleases()
	{
		var l = new Lock();
		int calls = 0;
		// While "b" still holds the lock, releasing "a" must not fire the callback; only the
		// release of the last owner does.
		l.Block("a");
		l.Block("b");
		l.SetOnUnlock(true, delegate { calls++; });
		l.Release("a");
		Assert.Equal(0, calls);
		l.Release("b");
		Assert.Equal(1, calls);
		// On a lock with no owners, SetOnUnlock with true calls back at once.
		new Lock().SetOnUnlock(true, delegate { calls++; });
		Assert.Equal(2, calls);
	}

	[Fact]
	public void WrapLinesBreaksALongTextToFitTheWidth()
	{
		var go = new GameObject("Text");
		tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = "one two three four five six seven eight nine ten";
		// Lines are split on Environment.NewLine, and rejoining them with spaces must give back
		// the original text, so wrapping only replaces spaces and never cuts or drops a word.
		TextHelper.WrapLines(mesh, 5f);
		string[] lines = mesh.text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
		Assert.True(lines.Length > 1);
		Assert.Equal("one two three four five six seven eight nine ten", string.Join(" ", lines));
		foreach(string line in lines)
		{
			mesh.text = line;
			// Each line is set alone on the mesh so the renderer bounds measure that line's width.
			Assert.True(go.GetComponent<Renderer>().bounds.size.x < 5f, line);
		}
	}

	[Fact]
	public void EndWithDotsShortensToTheWidth()
	{
		var go = new GameObject("Name");
		tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = "A very long player name";
		// True means the text had to be shortened; the dotted result must fit the 5-unit width.
		Assert.True(TextHelper.EndWithDotsIfNeeded(mesh, 5f));
		Assert.EndsWith("...", mesh.text);
		Assert.True(go.GetComponent<Renderer>().bounds.size.x < 5f);
		mesh.text = "Bob";
		// A text that already fits is left alone and reports false.
		Assert.False(TextHelper.EndWithDotsIfNeeded(mesh, 5f));
	}

	[Fact]
	public void TextFormatting()
	{
		// Digits are grouped in threes from the right with spaces, the sign stays in front, and
		// long values are accepted.
		Assert.Equal("1 234 567", TextHelper.ValueTo3GroupedString(1234567));
		Assert.Equal("-1 000", TextHelper.ValueTo3GroupedString(-1000));
		Assert.Equal("0", TextHelper.ValueTo3GroupedString(0));
		Assert.Equal("12 345 678 901", TextHelper.ValueTo3GroupedString(12345678901L));
		// The two largest non-zero units are shown: 65 s is 1 min 5 s; 3725 s is 1 h 2 min 5 s, so
		// the seconds are dropped; 2 days 3 h gives 2:03.
		Assert.Equal("1:05", TextHelper.FormatTime(65));
		Assert.Equal("1:02", TextHelper.FormatTime(3725));
		Assert.Equal("2:03", TextHelper.FormatTime(2 * 86400 + 3 * 3600));
		// 303 s is 5 min 3 s, and 3900 s is 1 h 5 min, each part tagged with its unit letter.
		Assert.Equal("5m:03s", TextHelper.FormatTimeWithElementDescriptions(303));
		Assert.Equal("1h:05m", TextHelper.FormatTimeWithElementDescriptions(3900));
		Assert.Equal("MCMXCIV", TextHelper.ToRoman(1994));
		Assert.Equal("+5", TextHelper.SignedNumber(5));
		// Zero gets no plus sign.
		Assert.Equal("0", TextHelper.SignedNumber(0));
		Assert.Equal("007", TextHelper.FillWithLeadingZero(7, 3));
	}

	[Fact]
	public void PropertySaverRestoresPositionScaleAndParent()
	{
		var parent = new GameObject("Parent").transform;
		var other = new GameObject("Other").transform;
		var t = new GameObject("Child").transform;
		t.parent = parent;
		t.position = new Vector3(1f, 2f, 3f);
		t.localScale = new Vector3(2f, 2f, 2f);
		// Properties are named as strings, and Load writes the captured values back to the same
		// transform.
		PropertySaver<Transform> saved = PropertySaver<Transform>.Save(t, "parent", "position", "localScale");
		t.parent = other;
		t.position = Vector3.zero;
		t.localScale = Vector3.one;
		saved.Load();
		Assert.Same(parent, t.parent);
		Assert.Equal(new Vector3(1f, 2f, 3f), t.position);
		Assert.Equal(new Vector3(2f, 2f, 2f), t.localScale);
		t.parent = null;
		// Calling Save again on the same saver captures the current values, including a null
		// parent, which Load then restores.
		saved.Save(t);
		t.parent = other;
		saved.Load();
		Assert.Null(t.parent);
	}

	[Fact]
	public void HelperDatesAndLists()
	{
		Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), Helper.UnixTimeStampToDateTime(86400));
		Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc), Helper.UnixMillisecondsToDateTime(1000));
		Assert.Equal(86400L, Helper.UnixTimestampFromDateTime(new DateTime(1970, 1, 2)));
		// A local time is measured as the moment it is, in a zone away from UTC too.
		string zone = Environment.GetEnvironmentVariable("TZ");
		// TimeZoneInfo caches the local zone, so it is cleared after changing TZ and again after
		// restoring it; the finally block keeps the Berlin zone from leaking into other tests.
		Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
		TimeZoneInfo.ClearCachedData();
		try
		{
			Assert.Equal(86400L, Helper.UnixTimestampFromDateTime(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToLocalTime()));
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
		var numbers = new List<int> { 1, 2, 3, 4, 5 };
		Assert.Equal(new List<int> { 2, 4 }, ListHelper.Filter(numbers, delegate(int n) { return n % 2 == 0; }));
		// Only 3, 4 and 5 are above 2.
		Assert.Equal(3, ListHelper.CountElements(numbers, delegate(int n) { return n > 2; }));
		Assert.Equal("[1; 2; 3; 4; 5]", ListHelper.ToStringDebug(numbers));
	}

	[Fact]
	public void XmlMapRoundTrip()
	{
		var map = new Dictionary<string, List<string>>();
		map["fruits"] = new List<string> { "apple", "pear" };
		// An empty list must come back as a key with no items, not vanish from the map.
		map["empty"] = new List<string>();
		string xml = XmlHelper.XmlDoString(XmlHelper.GenerateXmlMap(map));
		Dictionary<string, List<string>> parsed = XmlHelper.ParseXmlMap(xml);
		Assert.Equal(new List<string> { "apple", "pear" }, parsed["fruits"]);
		Assert.Empty(parsed["empty"]);
	}

	[Fact]
	public void UserPlayerPrefsSurviveARestart()
	{
		UserPlayerPrefs.SetInt("score", 1200);
		UserPlayerPrefs.SetBool("sound", false);
		// Spaces, a newline and a percent sequence must come back verbatim and must not be
		// decoded.
		UserPlayerPrefs.SetLongString("long", "a b\nc%20");
		var date = new DateTime(2026, 12, 14, 6, 0, 0, DateTimeKind.Utc);
		UserPlayerPrefs.SetDateTime("date", date);
		// Save comes before Host.Reset so the values reach the stored prefs that outlive the
		// reset.
		UserPlayerPrefs.Save();
		Host.Reset();

		Assert.Equal(1200, UserPlayerPrefs.GetInt("score", 0));
		Assert.False(UserPlayerPrefs.GetBool("sound", true));
		Assert.Equal("a b\nc%20", UserPlayerPrefs.GetLongString("long"));
		Assert.Equal(date, UserPlayerPrefs.GetDateTime("date"));
		// A missing long-string key reads back as an empty string.
		Assert.Equal("", UserPlayerPrefs.GetLongString("missing"));
		UserPlayerPrefs.DeleteKey("score");
		Assert.False(UserPlayerPrefs.HasKey("score"));
	}
}
