/*
 * Runs a fixed set of scenarios against Lock and logs a single pass or fail line with the error
 * count. Each scenario builds a fresh Lock, calls Block and Release with string keys, and checks
 * the IsLocked value it expects after every step. A failed check goes through Assert to LogError,
 * which adds to the shared static count. Test resets that count first, so it is the entry point
 * for a clean result.
 */
using UnityEngine;

public static class LockTest
{
	/// <summary>
	/// Shared by all scenarios and reset only in Test.
	/// </summary>
	private static int errors = 0;

	public static void Test()
	{
		errors = 0;

		TestStandardBlockWithTwoLocks();
		TestStandardBlockWithMultipleLock();
		TestMultilockBlockWithMultipleLock();
		TestMultilockBlockWithTwoLocks();
		TestMaxAllowedLocks();

		if(errors == 0)
		{
			Debug.Log("Lock test: PASS");
		}
		else
		{
			Debug.Log("Lock test: FAIL, errors = " + errors);
		}
	}

	/// <summary>
	/// Expects a default lock to stay locked while any key still holds it, and a second Release of
	/// b, which no longer holds it, to change nothing.
	/// </summary>
	private static void TestStandardBlockWithTwoLocks()
	{
		var a = string.Empty;
		var b = "a";
		var l = new Lock();

		Assert(!l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Block(b);

		Assert(l.IsLocked);

		l.Release(b);

		Assert(l.IsLocked);

		l.Release(b);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);
	}

	/// <summary>
	/// Expects a default lock not to count repeat Blocks by one key: one Release unlocks, and a
	/// further Release leaves it unlocked.
	/// </summary>
	private static void TestStandardBlockWithMultipleLock()
	{
		var a = string.Empty;
		var l = new Lock();

		Assert(!l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);
	}

	/// <summary>
	/// With Lock(true), expects repeat Blocks to count: two Blocks by a need two Releases, and a
	/// third Release keeps it unlocked.
	/// </summary>
	private static void TestMultilockBlockWithMultipleLock()
	{
		var a = string.Empty;
		var l = new Lock(true);

		Assert(!l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);
	}

	/// <summary>
	/// Blocks: a twice, b three times. The lock is expected to stay locked until all five Releases
	/// are done.
	/// </summary>
	private static void TestMultilockBlockWithTwoLocks()
	{
		var a = string.Empty;
		var b = "a";
		var l = new Lock(true);

		Assert(!l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Block(b);

		Assert(l.IsLocked);

		l.Block(a);

		Assert(l.IsLocked);

		l.Block(b);

		Assert(l.IsLocked);

		l.Block(b);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(l.IsLocked);

		l.Release(a);

		Assert(l.IsLocked);

		l.Release(b);

		Assert(l.IsLocked);

		l.Release(b);

		Assert(l.IsLocked);

		l.Release(b);

		Assert(!l.IsLocked);
	}

	/// <summary>
	/// Lock(2) is expected to tolerate two keys: a and b leave it unlocked, and c makes three.
	/// Releasing d three times takes the count to three, and the lock stays locked. Releasing c
	/// brings it to two, which unlocks.
	/// </summary>
	private static void TestMaxAllowedLocks()
	{
		var a = string.Empty;
		var b = "a";
		var c = "b";
		var d = "c";
		var l = new Lock(2);

		Assert(!l.IsLocked);

		l.Block(a);

		Assert(!l.IsLocked);

		l.Block(b);

		Assert(!l.IsLocked);

		l.Block(c);

		Assert(l.IsLocked);

		l.Block(d);

		Assert(l.IsLocked);

		l.Release(d);

		Assert(l.IsLocked);

		l.Release(d);

		Assert(l.IsLocked);

		l.Release(d);

		Assert(l.IsLocked);

		l.Release(c);

		Assert(!l.IsLocked);

		l.Release(b);

		Assert(!l.IsLocked);

		l.Release(a);

		Assert(!l.IsLocked);
	}

	private static void Assert(bool condition)
	{
		Assert(condition, "Error");
	}

	private static void Assert(bool condition, string error)
	{
		if(!condition)
		{
			LogError(error);
		}
	}

	private static void LogError(string error)
	{
		errors++;
		Debug.LogError(error);
	}
}
