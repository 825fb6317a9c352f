/*
 * Lays out a grid of roughly 420 nodes shaped to the camera aspect, and converts world positions
 * to grid indices. It is a persistent singleton that survives scene loads. Init must run FindSize,
 * FindStartPosition and Generate in that order, because each step reads fields the previous one
 * set. The lookup methods rely on NodeSize and the start positions, so they are only meaningful
 * after Init.
 */
using System;
using UnityEngine;

[Serializable]
public class NodeInfo
{
    public Vector2 Position;
    public int Priority;
    public PuckGeneric Puck;
    public int I;
    public int J;

    public NodeInfo()
    {

    }

    public NodeInfo(float x, float y)
    {
        this.Position = new Vector2(x, y);
    }

    public NodeInfo(int x, int y)
    {
        this.Position = new Vector2(x, y);
    }
}

public class FieldGenerator : MimelixMonoBehaviour {
	public GameObject Dot;
	public NodeInfo[,] NodePosition;
	[HideInInspector]
	public float NodeSize;
	[HideInInspector]
	public float NodeRadius;

	private static FieldGenerator instance;
	private float mNodesCountX;
	private float mNodesCountZ;

	private float mNodeSize;
	private Vector2 NodesStartPosition;
	private Vector2 NodeStartOfScreen;

	private Vector2 mNodeSizeInUnite;

	/// <summary>
	/// This is the target node count; rounding makes the real grid slightly different.
	/// </summary>
	private int mNumberOfNodes = 420;

    public static FieldGenerator Instance
    {
        get
        {
            // Falls back to searching the scene when no Awake has registered an instance yet.
            if (instance == null)
            {
                instance = FindObjectOfType<FieldGenerator>();
            }
            return instance;
        }
    }
    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A later duplicate destroys its whole GameObject, so the first FieldGenerator stays
            // the only one.
            if (this != instance)
                Destroy(this.gameObject);
        }
    }

	public void Init()
	{
		FindSize();
		FindStartPosition ();
		Generate ();
	}

	public int GetCountX()
	{
		return FindNearInt(mNodesCountX);
	}
	public int GetCountZ()
	{
		return FindNearInt(mNodesCountZ);
	}

	void FindStartPosition () {

		NodeStartOfScreen = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector2 (0, 0));
        NodeStartOfScreen = new Vector2(NodeStartOfScreen.x, NodeStartOfScreen.y);
        // NodesStartPosition is the world point half a node in from the screen corner, so
        // mNodeSizeInUnite is half a node's size in world units.
        NodesStartPosition = MainCameraController.Instance.GameplayCamera.ScreenToWorldPoint(new Vector2(mNodeSize / 2, mNodeSize / 2));
		mNodeSizeInUnite = NodesStartPosition - NodeStartOfScreen;

	}

	public NodeInfo GetNodeIndexByPosition (Vector2 pos) {
		// The offset is measured in node sizes, and 0.5 is added before truncating. Casting
		// truncates toward zero, so offsets between -1.5 and -0.5 also map to index 0.
		Vector2 j = pos - new Vector2(NodesStartPosition.x, NodesStartPosition.y);
		j = j / NodeSize;
		j = new Vector2(j.x + 0.5f, j.y + 0.5f);
		int posX = (int)j.x;
		int posY = (int)j.y;
		if (posX > GetCountX()|| posX < 0 || posY > GetCountZ() || posY < 0)
		{
			return null;
		}
		// The returned NodeInfo holds integer indices in Position, not world coordinates.
		return new NodeInfo(posX,posY);
	}

	public int GetXIndexByPos (Vector2 pos)
	{
		// Divides the offset from the screen origin by a full node width. For positive values
		// FindNearInt adds one, and the -1 cancels it: 3.4 widths gives 3.
		int x = FindNearInt((pos.x - NodeStartOfScreen.x) / (mNodeSizeInUnite.x*2f)); 
		return x - 1;
	}

	public int GetYIndexByPosition (Vector2 pos)
	{
		int y = FindNearInt((pos.y - NodeStartOfScreen.y) / (mNodeSizeInUnite.y*2f)); 
		return y - 1;
	}

	public NodeInfo GetNodeIndexByPosition (float x, float z) {
		return GetNodeIndexByPosition(new Vector2(x, z));
	}
	private void Generate () {
		// The array skips index 0 on both axes and the last row on Z. On a 15 × 28 grid it holds
		// 14 × 26 nodes.
		NodePosition = new NodeInfo[GetCountX() - 1, GetCountZ() - 2];
		for (int i = 1; i < GetCountX (); i ++) {
			for (int j = 1; j < GetCountZ () - 1; j ++) {
				NodePosition[i - 1, j - 1] = new NodeInfo();
				float xs = mNodeSizeInUnite.x *2;
				float ys = mNodeSizeInUnite.y * 2;
                // Each node sits i full node widths and j full node heights from the screen
                // origin.
                NodePosition[i - 1, j - 1].Position = new Vector2(NodeStartOfScreen.x + (i) * xs , NodeStartOfScreen.y  + (j) * ys);
				NodePosition[i - 1, j - 1].I = i - 1;
				NodePosition[i - 1, j - 1].J = j - 1;
			}
		}

		// NodeSize is one vertical step, and NodeRadius is its diagonal, √2 × NodeSize. At least
		// three rows are needed for NodePosition[0, 1] to exist.
		NodeSize = Vector2.Distance(NodePosition[0, 0].Position, NodePosition[0, 1].Position);
		NodeRadius = Mathf.Sqrt(NodeSize * NodeSize * 2);
	}
	private void FindSize () {
        float width = Screen.width;
        // The two counts keep the camera's proportions while their product stays near 420. With
        // aspect 0.5625, Z ≈ 27.33 and X ≈ 15.37.
        mNodesCountZ = Mathf.Sqrt(mNumberOfNodes / MainCameraController.Instance.GameplayCamera.aspect);
		mNodesCountX = mNodesCountZ * MainCameraController.Instance.GameplayCamera.aspect;
		// With 1080 pixels and 15 columns, a node is 72 pixels wide.
		mNodeSize = width / GetCountX();
	}


	int FindNearInt (float value) {
		// Because the value is compared with mNodesCountX, GetCountX truncates (15.37 → 15). Other
		// values round up: GetCountZ turns 27.33 into 28.
		if (value == mNodesCountX)
		{
			return (int)value;
		}
		else
		{
			return (int)value + 1;
		}
	}
}
