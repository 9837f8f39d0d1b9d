/*
 * Draws a curve through a list of scene objects. Each Update rebuilds a NurbsInterpolation3D from
 * the objects' current world positions with N and W, then samples it at PointsCount evenly spaced
 * parameters into a LineRenderer. The renderer's vertex count is reset only when PointsCount
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

// For effectivity, it's better to recalculate only when something is changed manualy, not every frame(or not so often)
public class NurbsHelper : MonoBehaviour
{
    public List<GameObject> points;

    public LineRenderer NurbsRenderer;
    public int PointsCount = 100;
    public int N;
    public float W;

    private NurbsInterpolation3D nurbs;
    /// <summary>
    /// Starts at -1 so the first Update always applies PointsCount.
    /// </summary>
    private int currentPointsCount = -1;

    #region Awake
    public void Awake()
    {
        NurbsRenderer.SetVertexCount(PointsCount);
    }
    #endregion

    #region Update
    public void Update()
    {
        RecalculateNurbs();
        // Runs before the sampling loop so the renderer already has PointsCount vertices when
        // indices up to PointsCount - 1 are written.
        UpdatePointsCount();
        UpdateLineRenderer();
    }
    #endregion

    #region InterfaceForEditor

    public void AddPoint()
    {
    }
    #endregion

    #region PrivateMembers
    private void RecalculateNurbs()
    {
        Vector3[] pos = new Vector3[points.Count];
        for (int i = 0; i < points.Count; ++i)
        {
            pos[i] = points[i].transform.position;
        }
        nurbs = new NurbsInterpolation3D(pos, N, W);
    }

    private void UpdateLineRenderer()
    {
        for (int i = 0; i < PointsCount; ++i)
        {
            NurbsRenderer.SetPosition(i, nurbs.GetValue(i / (PointsCount - 1.0f)));
        }
    }

    private void UpdatePointsCount()
    {
        if (currentPointsCount == PointsCount)
        {
            return;
        }
        NurbsRenderer.SetVertexCount(PointsCount);
        currentPointsCount = PointsCount;
    }

    #endregion
}
