/*
 * Fills one leaderboard slot on the summary with a player's name, grouped score and profile
 * picture. Init names the local user with a localized text, fits the name into the space left of
 * the score, and, when the picture is not ready yet, polls for it every 0.2 seconds until it
 * appears. Release resets the picture to the empty texture and stops that polling.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SummaryPlayer : MonoBehaviour
{
	public GameObject Icon;
	public tk2dTextMesh NameText;
	public tk2dTextMesh ScoreText;
	public GameObject BestScoreIcon;

	public Texture2D EmptyIconTexture;

	private int loadTextureTaskID;

	public void Init(string myID, IUserProfile user, IScore score)
	{
		NameText.text = myID == user.id ? LanguageManager.Instance.Text[59] : user.userName;
		ScoreText.text = TextHelper.ValueTo3GroupedString((int)score.value);
		ScoreText.Commit();

		if (BestScoreIcon != null)
		{
			PositionHelper.AdjustElement(BestScoreIcon, new Vector3(1.2f, 0.5f), ScoreText.gameObject, PositionHelper.Left, new Axis[1]);
		}

		// The name may run up to the left edge of the best-score icon, or of the score when there
		// is no icon; e.g. name left at -2 and icon left at 1.5 allow a width of 3.5.
		GameObject lastObject = BestScoreIcon == null ? ScoreText.gameObject : BestScoreIcon.gameObject;
		float minX = lastObject.GetPosition(PositionHelper.Left).x;
		float maxX = NameText.gameObject.GetPosition(PositionHelper.Left).x;
		float maxWidth = minX - maxX;
		TextHelper.EndWithDotsIfNeeded(NameText, maxWidth);

		Texture2D tex = user.image;
		SetTexture(tex);

		if (tex == null)
		{
			// The task cancels itself once the picture arrives; Release cancels it if it never
			// does.
			loadTextureTaskID = Scheduler.Instance.AddPeriodicTask(0.2f, () =>
	                           		{
				tex = user.image;
				if (tex != null)
				{
					SetTexture(tex);
					Scheduler.Instance.CancelTask(loadTextureTaskID);
				}
			});
		}
	}

	public void Release()
	{
		SetTexture(null);
		Scheduler.Instance.CancelTask(loadTextureTaskID);
	}

	private void SetTexture(Texture2D texture)
	{
		Icon.GetComponent<Renderer>().material.mainTexture = texture == null ? EmptyIconTexture : texture;
	}
}
