using UnityEngine;

/// <summary>
/// Scene singleton that holds the game's balance (see Balance for the shipped defaults).
/// </summary>
public class BalanceInterface : MonoBehaviour
{
	private static BalanceInterface instance;

	private readonly Balance balance = new Balance();

	public static BalanceInterface Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(BalanceInterface)) as BalanceInterface;
			}
			return instance;
		}
	}

	public Balance GetBalance()
	{
		return balance;
	}
}
