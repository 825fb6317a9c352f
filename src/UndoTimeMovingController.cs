/*
 * Computes four points just inside the play-field borders and hands out random ones. Init sets the
 * offset DRadius, each Positionate method then places its point that far beyond the inner face of
 * its border's BoxCollider2D, and the GetRandom methods pick among the stored points. Init and the
 * Positionate calls must run first, or the points stay at the zero vector.
 */
using UnityEngine;

public class UndoTimeMovingController : MimelixMonoBehaviour {
    #region Properties

    public Transform LeftBorder;
    public Transform RightBorder;
    public Transform TopBorder;
    public Transform BottomBorder;

    public Vector3 LeftMaxPosition;
    public Vector3 RightMaxPosition;
    public Vector3 TopMaxPosition;
    public Vector3 BottomMaxPosition;

    private CircleCollider2D DCollider;
    private Vector3 DScale;

    private float DRadius; 
    #endregion

    #region Singleton
    private static UndoTimeMovingController instance;

    /// <summary>
    /// Lazy singleton: finds an existing instance, or creates a new GameObject carrying one; Awake
    /// keeps the first instance and destroys the GameObject of any later one.
    /// </summary>
    public static UndoTimeMovingController Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<UndoTimeMovingController>();

                if (instance == null) {
                    instance = new GameObject().AddComponent<UndoTimeMovingController>();
                }
            }
            return instance;
        }
    }
    #endregion

    #region Init
    public void Init() {
        DRadius = 1.09934f;
    }
    #endregion

    public Vector3 GetRandomBorderCollision() {
        Vector3[] positions = new Vector3[] { LeftMaxPosition, RightMaxPosition, TopMaxPosition, BottomMaxPosition };
        return positions[Lib.GetRandomCount(this, ZERO, positions.Length - 1)];
    }

    public Vector3 GetRandomXBorderCollision() {
        Vector3[] positions = new Vector3[] { LeftMaxPosition, RightMaxPosition };
        Vector3 result = positions[Lib.GetRandomCount(this, ZERO, positions.Length - 1)];
        // The x of the chosen side stays fixed; only y passes through Lib.RandomizePlusMinusValue
        // with 3.
        result = new Vector3(result.x, Lib.RandomizePlusMinusValue(result.y, 3), result.z);
        return result;
    }

    public Vector3 GetRandomYBorderCollision() {
        Vector3[] positions = new Vector3[] { TopMaxPosition, BottomMaxPosition };
        Vector3 result = positions[Lib.GetRandomCount(this, ZERO, positions.Length - 1)];
        result = new Vector3(Lib.RandomizePlusMinusValue(result.x, 3), result.y, result.z);
        return result;
    }

    #region Take collider size
    public void PositionateLeft() {
        Vector3 pos = LeftBorder.position;
        BoxCollider2D bsize = LeftBorder.GetComponent<BoxCollider2D>();

        // Inner face plus offset: a border at x = -5 with collider width 1 and localScale.x 2 has
        // a half width of 1, so newX = -5 + 1 + 1.09934 = -2.90066. Only the border's own
        // localScale enters the size.
        float newX = pos.x + bsize.size.x * LeftBorder.localScale.x / 2 + DRadius;
        LeftMaxPosition = new Vector3(newX, pos.y, pos.z);
    }

    public void PositionateTop() {
        Vector3 pos = TopBorder.position;
        BoxCollider2D bsize = TopBorder.GetComponent<BoxCollider2D>();

        // Top works downward from its border: at y = 8 with height 1 and scale 2, newY = 8 - (1 +
        // 1.09934) = 5.90066; right and bottom mirror left and top.
        float newY = pos.y - (bsize.size.y * TopBorder.localScale.y / 2 + DRadius);
        TopMaxPosition = new Vector3(pos.x, newY, pos.z);
    }

    public void PositionateRight() {
        Vector3 pos = RightBorder.position;
        BoxCollider2D bsize = RightBorder.GetComponent<BoxCollider2D>();

        float newX = pos.x - (bsize.size.x * RightBorder.localScale.x / 2 + DRadius);
        RightMaxPosition = new Vector3(newX, pos.y, pos.z);
    }

    public void PositionateBottom() {
        Vector3 pos = BottomBorder.position;
        BoxCollider2D bsize = BottomBorder.GetComponent<BoxCollider2D>();

        float newY = pos.y + bsize.size.y * BottomBorder.localScale.y / 2 + DRadius;
        BottomMaxPosition = new Vector3(pos.x, newY, pos.z);
    }
    #endregion

    #region MonoBehaviour
    void Awake() {
        if (instance == null || instance == this) {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else {
            if (this != instance)
                Destroy(this.gameObject);
        }
    }
    #endregion
}
