/*
 * Builds the four playfield borders (top, bottom, left, right) from pooled edge objects. It sizes
 * each as a percentage of the screen and places it flush against its screen side in the gameplay
 * camera's world space. Init first works out per-side thicknesses: a non-zero per-side value
 * overrides the shared X or Y value, and the first XPlus entry whose aspect exceeds the camera's
 * widens the sides. Init then hides earlier edges and generates new ones. Each edge's transform is
 * handed to UndoTimeMovingController together with a matching Positionate call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EdgeGenerator : MimelixMonoBehaviour {

	public string HashCorner;
	public string HashEdge;
    /// <summary>
    /// Scanned in order, and only the first entry whose CameraAspect is larger than the camera
    /// aspect applies, so entry order decides which bonus wins.
    /// </summary>
    public CameraThickness[] XPlus;

	[Range(0, 100)]
	public float ThicknessInPercentX;
	[Range(0, 100)]
	public float ThicknessInPercentY;
	/// <summary>
	/// The four per-side values default to the shared X or Y thickness when left at 0.
	/// </summary>
	[Range(0, 100)]
	public float ThicknessInPercentLeftBorder;
	[Range(0, 100)]
	public float ThicknessInPercentRightBorder;
	[Range(0, 100)]
	public float ThicknessInPercentTopBorder;
	[Range(0, 100)]
	public float ThicknessInPercentBottomBorder;

	private float mThicknessInPercentX;
	private float mThicknessInPercentY;
	private float mThicknessInPercentLeftBorder;
	private float mThicknessInPercentRightBorder;
	private float mThicknessInPercentTopBorder;
	private float mThicknessInPercentBottomBorder;

    [HideInInspector]
	public static EdgeGenerator Instance;
	private Vector3 EdgesStartPosition;
	private Vector3 EdgesEndPosition;
	private Vector2 LeftBottomCornerOfScreen;
	MimelixMonoBehaviour[] Corners = new MimelixMonoBehaviour[4];
	MimelixMonoBehaviour[] Edges = new MimelixMonoBehaviour[4];

    public void Init()
    {
        // UndoTimeMovingController is initialised before any border transform is handed to it.
        UndoTimeMovingController.Instance.Init();
        mThicknessInPercentBottomBorder = ThicknessInPercentY;
        mThicknessInPercentTopBorder = ThicknessInPercentY;
        mThicknessInPercentLeftBorder = ThicknessInPercentX;
        mThicknessInPercentRightBorder = ThicknessInPercentX;

        // Example: X = 5, Left = 0, Right = 8 gives a left border of 5 and a right border of 8
        // percent.
        if (ThicknessInPercentLeftBorder > 0)
        {
            mThicknessInPercentLeftBorder = ThicknessInPercentLeftBorder;
        }
        if (ThicknessInPercentRightBorder > 0)
        {
            mThicknessInPercentRightBorder = ThicknessInPercentRightBorder;
        }
        if (ThicknessInPercentTopBorder > 0)
        {
            mThicknessInPercentTopBorder = ThicknessInPercentTopBorder;
        }
        if (ThicknessInPercentBottomBorder > 0)
        {
            mThicknessInPercentBottomBorder = ThicknessInPercentBottomBorder;
        }
        mThicknessInPercentX = ThicknessInPercentX;
        mThicknessInPercentY = ThicknessInPercentY;


        // Edges taken on an earlier Init are deactivated before GenerateBorder overwrites the
        // array entries, so repeated Init calls don't leave old borders showing.
        for (int i = 0; i < Edges.Length; i++)
        {
            if (Edges[i] != null)
            {
                Edges[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < Corners.Length; i++)
        {
            if (Corners[i] != null)
            {
                Corners[i].gameObject.SetActive(false);
            }
        }
        RedefineXThickness();

        GenerateBorder();
    }

    void RedefineXThickness()
    {
        for (int i = 0; i < XPlus.Length; i++)
        {
            // The condition means aspect < CameraAspect. With aspect 1.33 and entries 1.5 (+2) and
            // 1.8 (+4), only +2 is added before returning.
            if (MainCameraController.Instance.GameplayCamera.aspect - XPlus[i].CameraAspect < 0)
            {
                mThicknessInPercentX += XPlus[i].XPlus;
                mThicknessInPercentRightBorder += XPlus[i].XPlus;
                mThicknessInPercentLeftBorder += XPlus[i].XPlus;
                return;
            }
        }
    }


	void GenerateBorder () 
	{
        
        Edges[0] = PoolManagerEdge.Instance.GetObjectByHash(HashEdge);
        Vector2 size = Edges[0].GetComponent<BoxCollider2D>().size;
        // The top edge spans 100 - 2X percent of the screen width, the gap between the side bands.
        // Its height is the top thickness minus 2.3 percent. With X = 5 it covers 90 percent of
        // the width.
        Edges[0].SelfTransform.localScale = new Vector2(FindTricknessOfEdgeX(100 - mThicknessInPercentX * 2) * size.x, FindTricknessOfEdgeY(mThicknessInPercentTopBorder - 2.3f) * size.y);
        // Anchored at the top centre at distance 1 from the camera, then moved down by half its
        // height so its upper edge meets the screen top. Screen.width / 2 is integer division.
        Edges[0].SelfTransform.position = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, 1)) + new Vector3(0f, -(Edges[0].SelfTransform.localScale.y / 2), 0);
        UndoTimeMovingController.Instance.TopBorder = Edges[0].SelfTransform;
        UndoTimeMovingController.Instance.PositionateTop();
        Edges[1] = PoolManagerEdge.Instance.GetObjectByHash(HashEdge);
        size = Edges[1].GetComponent<BoxCollider2D>().size;
        // The bottom edge uses the same width but subtracts 1 percent from its thickness. It is
        // lifted by half its height to rest on the screen bottom.
        Edges[1].SelfTransform.localScale = new Vector2(FindTricknessOfEdgeX(100 - mThicknessInPercentX * 2) * size.x, FindTricknessOfEdgeY(mThicknessInPercentBottomBorder - 1) * size.y);
        Edges[1].SelfTransform.position = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 1)) + new Vector3(0f, Edges[1].SelfTransform.localScale.y / 2, 0);
        UndoTimeMovingController.Instance.BottomBorder = Edges[1].SelfTransform;
        UndoTimeMovingController.Instance.PositionateBottom();
		
        Edges[2] = PoolManagerEdge.Instance.GetObjectByHash(HashEdge);
        size = Edges[2].GetComponent<BoxCollider2D>().size;
        // Side edges are as wide as their own border percentage and as tall as 100 - 2Y percent of
        // the screen height.
        Edges[2].SelfTransform.localScale = new Vector2(FindTricknessOfEdgeX(mThicknessInPercentLeftBorder) * size.x, FindTricknessOfEdgeY(100 - mThicknessInPercentY * 2) * size.y);
        Edges[2].SelfTransform.position = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 1)) + new Vector3(Edges[2].SelfTransform.localScale.x / 2, 0);
        UndoTimeMovingController.Instance.LeftBorder = Edges[2].SelfTransform;
        UndoTimeMovingController.Instance.PositionateLeft();
		
        Edges[3] = PoolManagerEdge.Instance.GetObjectByHash(HashEdge);
        size = Edges[3].GetComponent<BoxCollider2D>().size;
        Edges[3].SelfTransform.localScale = new Vector2(FindTricknessOfEdgeX(mThicknessInPercentRightBorder) * size.x, FindTricknessOfEdgeY(100 - mThicknessInPercentY * 2) * size.y);
        // The right edge is anchored at the middle of the right screen side and shifted left by
        // half its width.
        Edges[3].SelfTransform.position = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 1)) + new Vector3(-(Edges[3].SelfTransform.localScale.x / 2), 0);
        UndoTimeMovingController.Instance.RightBorder = Edges[3].SelfTransform;
        UndoTimeMovingController.Instance.PositionateRight();
		
	}
	/// <summary>
	/// Converts a percentage of screen width into world length: it measures between the bottom-left
	/// corner and the point x percent along the bottom. On a 1000-pixel-wide screen, x = 90
	/// measures 900 pixels in world units.
	/// </summary>
	float FindTricknessOfEdgeX (float x) {
		LeftBottomCornerOfScreen = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(0,0,0));
		return (LeftBottomCornerOfScreen - (Vector2)MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(Screen.width / 100f * x, 0, 0))).magnitude;
	}
	
	/// <summary>
	/// Does the same vertically, measuring x percent up the left side of the screen.
	/// </summary>
	float FindTricknessOfEdgeY (float y) {
		LeftBottomCornerOfScreen = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(0,0,0));
		return (LeftBottomCornerOfScreen - (Vector2)MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector3(0, Screen.height / 100f * y, 0))).magnitude;
	} 
	
	void Awake()
	{
		Instance = this;
	}
}
