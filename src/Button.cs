/*
 * Menu button with three visual states, each a child object that SetState shows, hides or fades,
 * plus an optional circular progress bar driven through a material property. Pressed and released
 * events from the base class switch between Normal and Pressed, and Nonactive turns off event
 * response. When a Pressed or Nonactive visual is missing, NormalButton stands in for it.
 */
using UnityEngine;

public class Button : ProcedurallyAnimatedButton
{
	public enum State
	{
		Normal,
		Pressed,
		Nonactive
	}

	private State state;

	private Material progressMaterial;

	private float progress;

	public GameObject NormalButton;

	public GameObject PressedButton;

	public GameObject NonactiveButton;

	public GameObject ProgresBar;

	public bool UseStandardSound = true;

	/// <summary>
	/// Caches the progress bar's material and applies the current state instantly; before any
	/// SetState call this is the enum default, Normal.
	/// </summary>
	public void Awake()
	{
		if (ProgresBar != null)
		{
			
			progressMaterial	=	ProgresBar.GetComponent<Renderer>().material;
		}
		SetState(state, true);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		// The click sound plays for every event received while the button is not already pressed,
		// as long as standard sound is on.
		if (!IsPressed && UseStandardSound)
		{
			SoundManager.Instance.PlaySfx("sfx_button");
		}
		base.ProcessEvent(e);
	}

	public override void OnSpecialEvent(int value)
	{
		base.OnSpecialEvent(value);
		if (value == BUTTON_PRESSED)
		{
			SetState(State.Pressed, true);
		}
		else if (value == BUTTON_RELEASED)
		{
			SetState(State.Normal, true);
		}
	}

	public void SetState(State state, bool immediately = true)
	{
		float fullTime = 0f;
		// Only a change from Nonactive to Normal with immediately false fades, taking 0.5 s; every
		// other change is instant.
		if (!immediately && this.state == State.Nonactive && state == State.Normal)
		{
			fullTime = 0.5f;
		}
		this.state = state;
		ResponseForEvents = (state != State.Nonactive);
		if (NormalButton != null)
		{
			AnimateVisibility(NormalButton, state == State.Normal || (state == State.Pressed && PressedButton == null) || (state == State.Nonactive && NonactiveButton == null), fullTime);
		}
		if (PressedButton != null)
		{
			AnimateVisibility(PressedButton, state == State.Pressed, fullTime);
		}
		if (NonactiveButton != null)
		{
			AnimateVisibility(NonactiveButton, state == State.Nonactive, fullTime);
		}
	}

	public void SetProgress(float progress)
	{
		this.progress = progress;
		// Maps progress from 0..1 to a _MaxAngle of -π..π: 0.25 gives -π/2 and 1 gives π.
		// ProgresBar must be set, since progressMaterial is only assigned when it exists.
		progressMaterial.SetFloat("_MaxAngle", 2f * Mathf.PI * progress - Mathf.PI);
		// The bar is hidden at zero or negative progress.
		ProgresBar.SetActive(progress > 0f);
	}

	public float GetProgress()
	{
		return progress;
	}

	/// <summary>
	/// Shows or hides one state visual. Without a SpriteRenderer it just toggles the object, and
	/// with fullTime 0 it sets color and active state at once. Otherwise it keeps the object active
	/// during the fade and deactivates it at the end if hidden.
	/// </summary>
	private void AnimateVisibility(GameObject button, bool visible, float fullTime)
	{
		SpriteRenderer renderer	=	button.GetComponent<SpriteRenderer>();
		Color color = ((!visible) ? ColorHelper.WhiteTransparent : Color.white);
		if (renderer == null)
		{

			button.SetActive(visible);
			return;
		}
		if (fullTime <= 0f)
		{
			renderer.color = color;
			button.SetActive(visible);
			return;
		}
		button.SetActive(true);
		float targetAlpha = ((!visible) ? 0f : 1f);
		float startAlpha = renderer.color.a;
		// Duration scales with the alpha distance: fading from 0.4 to 1 with fullTime 0.5 takes
		// 0.3 s.
		float time = fullTime * Mathf.Abs(targetAlpha - startAlpha);
		TransformManagerHelper.AnimateFloat(startAlpha, targetAlpha, time,
		                                    new ActionDelegate<float>(delegate(float t)
                                      {
			// The color is rebuilt as white with alpha t, so any tint on the renderer is replaced.
			renderer.color = new Color(1f, 1f, 1f, t);
		}),
		                                    delegate
                                      {
			button.SetActive(visible);
		});
	}
}
