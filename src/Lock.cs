using System.Collections.Generic;

/// <summary>
/// A lock held by owners. A plain lock keeps a set of owners; a multilock counts every Block of an
/// owner and needs as many Releases; with a limit it engages only when more owners than the limit block.
/// </summary>
public class Lock
{
	private readonly Dictionary<object, int> owners = new Dictionary<object, int>();
	private readonly bool multilock;
	private readonly int maxAllowedLocks;
	private ActionDelegate onUnlock;

	public Lock() : this(false, 0)
	{
	}

	public Lock(bool multilock) : this(multilock, 0)
	{
	}

	public Lock(int maxAllowedLocks) : this(false, maxAllowedLocks)
	{
	}

	private Lock(bool multilock, int maxAllowedLocks)
	{
		this.multilock = multilock;
		this.maxAllowedLocks = maxAllowedLocks;
	}

	public bool IsLocked
	{
		get { return owners.Count > maxAllowedLocks; }
	}

	public void Block(object owner)
	{
		int count;
		owners.TryGetValue(owner, out count);
		owners[owner] = multilock ? count + 1 : 1;
	}

	/// <summary>
	/// Frees one Block of the owner; the unlock callback runs when this release opens the lock.
	/// </summary>
	public void Release(object owner)
	{
		int count;
		if(!owners.TryGetValue(owner, out count))
		{
			return;
		}
		bool wasLocked = IsLocked;
		if(count > 1)
		{
			owners[owner] = count - 1;
		}
		else
		{
			owners.Remove(owner);
		}
		if(wasLocked && !IsLocked && onUnlock != null)
		{
			onUnlock();
		}
	}

	/// <summary>
	/// Sets what runs when the lock opens; with callIfUnlocked it also runs at once if the lock is already open.
	/// </summary>
	public void SetOnUnlock(bool callIfUnlocked, ActionDelegate onUnlock)
	{
		this.onUnlock = onUnlock;
		if(callIfUnlocked && !IsLocked && onUnlock != null)
		{
			onUnlock();
		}
	}
}
