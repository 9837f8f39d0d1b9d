// Stand-in for the KTGameCenter iOS Game Center plugin: Social's local platform stands for Game Center.
using UnityEngine;

public class KTGameCenter
{
	public delegate void UserAuthenticatationDelegate(string status);

	private static readonly KTGameCenter instance = new KTGameCenter();

	// Game Center's sign-in raises it; nothing here signs in through this plugin.
#pragma warning disable 0067
	public event UserAuthenticatationDelegate GCUserAuthenticated;
#pragma warning restore 0067

	public static KTGameCenter SharedCenter()
	{
		return instance;
	}

	public bool IsGameCenterAuthenticated()
	{
		return Social.localUser.authenticated;
	}
}
