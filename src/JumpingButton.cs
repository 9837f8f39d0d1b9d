using UnityEngine;

public class JumpingButton : ProcedurallyAnimatedButton
{
    public float Power = 0.0f;
    public string Sound;

    /// <summary>
    /// A click (BUTTON_CLICK_RELEASED) makes the button jump and play its sound.
    /// </summary>
    public override void OnSpecialEvent(int value)
    {
        if (value == BUTTON_CLICK_RELEASED)
        {
            // An empty Sound string means no sound is played.
            if (Sound != string.Empty)
            {
                SoundManager.Instance.PlaySound(Sound);
            }

            BfSoloMenuHelper.Jump(this,
                1.3f,
                Power,
                13,
                null);
        }
    }
}
