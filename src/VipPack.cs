using System;

/// <summary>
/// A VIP pack of the balance: the goods it gives and how long it turns ads off (seconds).
/// </summary>
[Serializable]
public class VipPack
{
	public int Continues;
	public int Lives;
	public int SlowCount;
	public int AdDisableTime;

	public VipPack(int continues, int lives, int slowCount, int adDisableTime)
	{
		Continues = continues;
		Lives = lives;
		SlowCount = slowCount;
		AdDisableTime = adDisableTime;
	}
}
