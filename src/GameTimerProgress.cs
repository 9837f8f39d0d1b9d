/*
 * Draws a progress bar by setting the first GridTexture column to the given fraction of its width
 * read at Awake, cutting its U coordinate to match and re-aligning it to LeftMarker.
 */
using UnityEngine;

public class GameTimerProgress : MonoBehaviour
{
    float fullWidth;
    float percent;
    public GridTexture Background;
    public GameObject LeftMarker;

    public void Awake()
    {
        fullWidth = Background.ColumnWidths[0];
    }

    public void SetPercent(float percent)
    {
        this.percent = percent;

        // 0.5 halves the column and shows the left half of the texture.
        Background.ColumnWidths[0] = percent * fullWidth;
        Background.UVx[1] = percent;
        Background.Recreate();
        PositionHelper.AdjustElement(Background.gameObject, PositionHelper.Left, LeftMarker, PositionHelper.Center);
    }

    public float GetPercent()
    {
        return percent;
    }
}
