using UnityEngine;

/// <summary>
/// One reward shown by DailyRewardMenu, with the text of its amount.
/// </summary>
public class DailyRewardItem : MonoBehaviour
{
	public tk2dTextMesh Text;
}
