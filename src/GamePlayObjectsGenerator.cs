using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts the pieces on the board, on free slots of the FieldGenerator grid: the first board of a
/// round (LevelGenerator's counts per hash), one piece after each move (picked by the PucksData
/// weights), a board restored from a save, the pucks of a shuffle and the multipliers. Queued
/// spawns count down while the game runs and fire their callback at zero.
/// </summary>
public class GamePlayObjectsGenerator : MimelixMonoBehaviour
{
    public static GamePlayObjectsGenerator Instance;

    /// <summary>
    /// Pool hashes of the puck pool and their weights. The first three are the x-bonus pieces,
    /// whose weights ResetProbabalityOfXBonus puts back.
    /// </summary>
    public PuckData[] PucksData;
    public List<SpawnInvoke> Spawns = new List<SpawnInvoke>();
    [HideInInspector]
    public bool IsFirstGenerating;

    /// <summary>
    /// A slot is free when no piece is nearer to it than this.
    /// </summary>
    public float FreeDistance = 2.3f;

    private const int X_BONUS_COUNT = 3;
    private float[] mStartProbabilities;

    void Awake()
    {
        Instance = this;
        mStartProbabilities = new float[PucksData.Length];
        for (int i = 0; i < PucksData.Length; i++)
        {
            mStartProbabilities[i] = PucksData[i].Probability;
        }
    }

    /// <summary>
    /// A new round: the queue is emptied and, a moment later, Save2Controller either restores the
    /// saved board or calls StartGeneration. A load still pending from an earlier Init (the paused
    /// board made at start) is dropped, so the board is made once.
    /// </summary>
    public void Init()
    {
        GeneratorPauseController.Instance.CancelInvokeTimer(gameObject);
        WithoutIgnoringPauseController.Instance.CancelInvokeTimer(Save2Controller.Instance.gameObject);
        Spawns.Clear();
        ResetProbabalityOfXBonus();
        FreePositionOnStart();
        IsFirstGenerating = true;
        Save2Controller.Instance.Load();
    }

    /// <summary>
    /// The first board: for each hash, LevelGenerator's random count between its CountMin and
    /// CountMax. Pucks made now are never phantoms.
    /// </summary>
    public void StartGeneration()
    {
        IsFirstGenerating = true;
        FreePositionOnStart();
        for (int i = 0; i < PucksData.Length; i++)
        {
            int count = LevelGenerator.Instance.GetPrefabsRandomCount(PucksData[i].Hash);
            for (int j = 0; j < count; j++)
            {
                GenerateByHash(PucksData[i].Hash);
            }
        }
    }

    /// <summary>
    /// The first move ends the first generation: pucks made from now on start as phantoms.
    /// </summary>
    public void SetSecondGenerqating()
    {
        IsFirstGenerating = false;
    }

    public void ResetProbabalityOfXBonus()
    {
        for (int i = 0; i < X_BONUS_COUNT && i < PucksData.Length; i++)
        {
            PucksData[i].Probability = mStartProbabilities[i];
        }
    }

    /// <summary>
    /// Marks the slot under the puck as held by it.
    /// </summary>
    public void OccupiedSlot(PuckGeneric puck, int priority)
    {
        NodeInfo node = NearestNode(puck.SelfTransform.position);
        if (node != null)
        {
            node.Puck = puck;
            node.Priority = priority;
        }
    }

    public void FreePositionOnStart()
    {
        if (FieldGenerator.Instance.NodePosition == null)
        {
            return;
        }
        foreach (NodeInfo node in FieldGenerator.Instance.NodePosition)
        {
            node.Puck = null;
            node.Priority = 0;
        }
    }

    /// <summary>
    /// One piece after a move, chosen by weight; an x-bonus drawn puts the x-bonus weights back. A
    /// full board takes none, so the pending loss check is left to run. In the time-generating
    /// mode each new puck schedules the next (PuckGeneric.OnEnable), so when no puck comes of it
    /// the next is scheduled here; when no slot is left, the board is full, and PuckController's
    /// CheckCanMoving schedules the loss check as for any full board.
    /// </summary>
    public void GeneratePuck()
    {
        PuckController pucks = PuckController.Instance;
        if (pucks.PucksCount >= pucks.MaxCountOfPucks)
        {
            return;
        }
        if (!(GenerateByWeight() is PuckGeneric) && pucks.GameMode == GameMode.TimeGenerationMode)
        {
            if (HasFreeSlot())
            {
                PucksPauseController.Instance.InvokeTimer(pucks.gameObject, pucks.CallGenerationPuck, pucks.SecondToNextGeneratingInTimeGeneratingMode);
            }
            else
            {
                pucks.CheckCanMoving();
            }
        }
    }

    /// <summary>
    /// Whether another piece can be put on the board: a board with no free slot is full, whatever
    /// its count of pucks.
    /// </summary>
    public bool HasFreeSlot()
    {
        return FreeSlots().Count > 0;
    }

    private GenerateBase GenerateByWeight()
    {
        float total = 0;
        for (int i = 0; i < PucksData.Length; i++)
        {
            total += Mathf.Max(0, PucksData[i].Probability);
        }
        float r = Random.Range(0f, total);
        for (int i = 0; i < PucksData.Length; i++)
        {
            float weight = Mathf.Max(0, PucksData[i].Probability);
            if (weight > 0 && r <= weight)
            {
                if (i < X_BONUS_COUNT)
                {
                    ResetProbabalityOfXBonus();
                }
                return GenerateByHash(PucksData[i].Hash);
            }
            r -= weight;
        }
        return null;
    }

    public void GeneratePuck(int score, Vector2 position, Vector2 velocity, bool fromSave)
    {
        PuckGeneric puck = PlacePuck(score, position, !fromSave);
        puck.Rigidbody.velocity = velocity;
    }

    public void GeneratePuckFromSave(int score, Vector2 position, bool isPhantom)
    {
        PlacePuck(score, position, isPhantom);
    }

    /// <summary>
    /// A puck of the score on a free slot, untouchable and hidden until its shuffle dummy lands on
    /// it (PuxDummy then wakes it with ShuffleResetPhantom).
    /// </summary>
    public PuckGeneric ShuffleGeneratePuck(int score)
    {
        PuckGeneric puck = PoolManagerPuck.Instance.GetObject<PuckGeneric>();
        SetScore(puck, score);
        NodeInfo node = FindFreeSlot();
        puck.SetPosition(node != null ? (Vector3)node.Position : puck.SelfTransform.position);
        puck.SetUntouchbleState();
        return puck;
    }

    public void GenerateMultiply(string hash, Vector2 position)
    {
        MultiplyGeneric multiply = PoolManagerPuck.Instance.GetObjectByHash(hash) as MultiplyGeneric;
        multiply.SetPosition(position);
        multiply.SetInitState();
    }

    private GenerateBase GenerateByHash(string hash)
    {
        NodeInfo node = FindFreeSlot();
        if (node == null)
        {
            Debug.LogWarning("No free slot for " + hash);
            return null;
        }
        GenerateBase piece = PoolManagerPuck.Instance.GetObjectByHash(hash) as GenerateBase;
        if (piece is PuckGeneric)
        {
            ((PuckGeneric)piece).PreInitState();
        }
        piece.SetPosition(node.Position);
        piece.SetInitState();
        return piece;
    }

    private PuckGeneric PlacePuck(int score, Vector2 position, bool isPhantom)
    {
        PuckGeneric puck = PoolManagerPuck.Instance.GetObject<PuckGeneric>();
        SetScore(puck, score);
        puck.PreInitState(isPhantom);
        puck.SetPosition(position);
        puck.SetInitState();
        return puck;
    }

    private void SetScore(PuckGeneric puck, int score)
    {
        puck.Score = score;
        puck.ChangeSprite(true);
    }

    /// <summary>
    /// A random free slot; null when there is none.
    /// </summary>
    private NodeInfo FindFreeSlot()
    {
        List<NodeInfo> free = FreeSlots();
        return free.Count > 0 ? free[Random.Range(0, free.Count)] : null;
    }

    /// <summary>
    /// The nodes inside the edges (UndoTimeMovingController's inner points) with no piece nearer
    /// than FreeDistance and not held by an active puck.
    /// </summary>
    private List<NodeInfo> FreeSlots()
    {
        UndoTimeMovingController edges = UndoTimeMovingController.Instance;
        GenerateBase[] pieces = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<GenerateBase>();
        var free = new List<NodeInfo>();
        foreach (NodeInfo node in FieldGenerator.Instance.NodePosition)
        {
            if (node.Position.x < edges.LeftMaxPosition.x || node.Position.x > edges.RightMaxPosition.x ||
                node.Position.y < edges.BottomMaxPosition.y || node.Position.y > edges.TopMaxPosition.y)
            {
                continue;
            }
            if (node.Puck != null && node.Puck.gameObject.activeInHierarchy)
            {
                continue;
            }
            bool isFree = true;
            for (int i = 0; i < pieces.Length && isFree; i++)
            {
                isFree = Vector2.Distance(pieces[i].SelfTransform.position, node.Position) >= FreeDistance;
            }
            if (isFree)
            {
                free.Add(node);
            }
        }
        return free;
    }

    private NodeInfo NearestNode(Vector2 position)
    {
        NodeInfo nearest = null;
        foreach (NodeInfo node in FieldGenerator.Instance.NodePosition)
        {
            if (nearest == null || Vector2.Distance(node.Position, position) < Vector2.Distance(nearest.Position, position))
            {
                nearest = node;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Counts the queued spawns down in game time; each due one runs, then leaves the queue.
    /// </summary>
    void FixedUpdate()
    {
        if (Timer.Instance.Pause)
        {
            return;
        }
        for (int i = 0; i < Spawns.Count; i++)
        {
            SpawnInvoke spawn = Spawns[i];
            spawn.CurrentTime -= Time.deltaTime;
            if (spawn.CurrentTime <= 0)
            {
                spawn.Callback();
                Spawns.Remove(spawn);
                i--;
            }
        }
    }
}
