using UnityEngine;

/// <summary>
/// Class that reflects changes on a material, simulating an animated Shader Mask.
/// </summary>
public class AnimatedMask : MonoBehaviour
{
    private float colorT;

	#region Texture_Offset
	/// <summary>
	/// If True, <see cref="AnimatedMask"/> will increment the "x" and "y" values of textureOffset, simulating noise movement.
	/// </summary>
	public bool AnimateOffset = true;

    /// <summary>
    /// Direction used when incrementing the offset.
    /// </summary>
    public Vector2 Direction = Vector2.one;

    /// <summary>
    /// Velocity used when incrementing the offset.
    /// </summary>
    public float Velocity = 1;
    #endregion

    #region Intensity
    /// <summary>
    /// If True, <see cref="AnimatedMask"/> will AnimateIntensity of Shader material.
    /// </summary>
    public bool AnimateIntensity = true;

	/// <summary>
	/// The min intensity used when applying value in the shader.
	/// </summary>
	public float MinIntensity = 1;

	/// <summary>
	/// The max intensity used when applying value in the shader.
	/// </summary>
	public float MaxIntensity = 2;

    /// <summary>
    /// Velocity for how fast intensity will "toggle".
    /// </summary>
    public float IntensityVelocity = 1;

    /// <summary>
    /// Used for "toggling" intensity. Either -1 or 1.
    /// </summary>
    private float intensityVel = 1;
    #endregion
    #region Color

    /// <summary>
    /// If True, <see cref="AnimatedMask"/> will AnimateColor of object.
    /// </summary>
    public bool AnimateColor = true;

    /// <summary>
    /// If True, <see cref="AnimatedMask"/> will AnimateAlpha of object. Only has effect if AnimateColor is also True.
    /// </summary>
    public bool AnimateAlpha = true;

    /// <summary>
    /// The first color.
    /// </summary>
    public Color InitColor = Color.red;

    /// <summary>
    /// The target color.
    /// </summary>
    public Color TargetColor = Color.blue;

    /// <summary>
    /// Velocity for how fast color will "toggle".
    /// </summary>
    public float ColorVelocity = 1;

    /// <summary>
    /// Used for "toggling" color. Either -1 or 1.
    /// </summary>
    private float colorVel = 1;
    #endregion

    public void Update()
    {
        #region Texture_Offset
        if (AnimateOffset)
        {
            // Getting material offset
            var offset = GetComponent<Renderer>().material.GetTextureOffset("_NoiseTex");

            // Incrementing value
            offset += Direction.normalized * Velocity * Time.deltaTime;

            // applying capping
            offset.x -= Mathf.Floor(offset.x);
            offset.y -= Mathf.Floor(offset.y);

            GetComponent<Renderer>().material.SetTextureOffset("_NoiseTex", offset);
        }
        #endregion

        #region Intensity
        if (AnimateIntensity)
        {
            // Getting intensity
            var intensity = GetComponent<Renderer>().material.GetFloat("_Intensity");

            // Incrementing value
            intensity += intensityVel * IntensityVelocity * Time.deltaTime;

            // Toggling vel
            if (intensity > MaxIntensity && intensityVel > 0) intensityVel = -1;
            if (intensity < MinIntensity && intensityVel < 0) intensityVel = 1;

            // Applying to material.
            GetComponent<Renderer>().material.SetFloat("_Intensity", intensity);
        }

        #endregion
        #region Color

        if (AnimateColor)
        {
            // The current alpha is read before the new color is written, so it is preserved when
            // AnimateAlpha is false.
            var initAlpha = ColorHelper.GetColor(this.gameObject).a;
            // Unlike offset and intensity, this step is per frame, not scaled by Time.deltaTime,
            // so the color cycle speed depends on frame rate. At ColorVelocity 0.02 one sweep
            // takes 50 frames.
            colorT += colorVel * ColorVelocity;
            var color = Color.Lerp(InitColor, TargetColor, colorT);

            if (!AnimateAlpha)
            {
                color.a = initAlpha;
            }

            ColorHelper.SetColor(this.gameObject, color);

            // Toggling vel
			if (colorT > 1 && colorVel > 0) colorVel = -1;
			if (colorT < 0 && colorVel < 0) colorVel = 1;
		}
		#endregion
	}

    /// <summary>
    /// Copies every setting except AnimateAlpha, along with the current phase (direction flags and
    /// colorT), so this mask continues in step with the other rather than restarting.
    /// </summary>
    public void CopySettingsFrom(AnimatedMask otherMask)
    {
        AnimateOffset = otherMask.AnimateOffset;
        Direction = otherMask.Direction;
        Velocity = otherMask.Velocity;
        AnimateIntensity = otherMask.AnimateIntensity;
        MinIntensity = otherMask.MinIntensity;
        MaxIntensity = otherMask.MaxIntensity;
        IntensityVelocity = otherMask.IntensityVelocity;
        AnimateColor = otherMask.AnimateColor;
        InitColor = otherMask.InitColor;
        TargetColor = otherMask.TargetColor;
        ColorVelocity = otherMask.ColorVelocity;

        intensityVel = otherMask.intensityVel;
        colorT = otherMask.colorT;
		colorVel = otherMask.colorVel;
	}

    /// <summary>
    /// The mask is disabled during the fade so Update does not overwrite the color the tween is
    /// animating. It is re-enabled only when the tween finishes.
    /// </summary>
    public void AnimateFromTransparent(float delay, float time, ActionDelegate onFinish)
    {
        this.enabled = false;
        var color = ColorHelper.GetColor(this.gameObject);

        ColorHelper.SetColor(this.gameObject, color.ToTransparent());

        Scheduler.Instance.AddTask(delay, () => {
            TransformManagerHelper.ColorTo(this.gameObject, color, time, () => {
                this.enabled = true;

                //Calling onFinish
                if (onFinish != null) onFinish();
            });
        });
    }
}
