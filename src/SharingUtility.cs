/// <summary>
/// Shares the player's last score through the system's share sheet, under the game's title.
/// </summary>
public static class SharingUtility
{
	public static void Share()
	{
		NativeShare.Share(LanguageManager.Instance.Text[1], UserInterface.Instance.LastScore.ToString());
	}
}
