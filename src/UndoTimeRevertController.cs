/*
 * Plays an undo as an animation while restoring the previous move. StartLoadUndo snapshots the
 * current board, puts a dummy puck over each current puck, hides the real sprites, then pairs
 * dummies with the previous move's pucks by score. Paired dummies fly to their old positions, new
 * dummies are spawned for unpaired old pucks, and unpaired current dummies are destroyed while
 * Save2Controller.LoadUndo restores the save. Each dummy's finish calls OnFinishAllMove, and the
 * last one shows the pucks again and clears all shared arrays, lists and the counter through
 * ResetAll.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UndoTimeRevertController : MimelixMonoBehaviour {
    #region Properties

    /// <summary>
    /// Board to return to; set by Init, or fetched from Save2Controller.GetLastSave when it has no
    /// puck entries. ResetAll replaces it with a fresh DataSaver, so the next undo falls back to
    /// GetLastSave if that object has no puck entries and Init supplied none.
    /// </summary>
    public DataSaver DataOfPreviousMove;
    public DataSaver CurrentSituation;

    public PuckUndoBehaviour[] DummyPucks;
    public PositionInfo[] InfoAboutPreviousMove;
    public PuckUndoBehaviour[] FinalDummyPucks;

    public List<PuckUndoBehaviour> NotEqualsCurrentPuck = new List<PuckUndoBehaviour>();
    public List<PositionInfo> NotEqualsPrevPuck = new List<PositionInfo>();
    public List<EqualsObject> equalsObj = new List<EqualsObject>();

    /// <summary>
    /// Finished dummy moves counted by OnFinishAllMove; set back to 0 by ResetAll.
    /// </summary>
    private int CountOfFinishedMoves;
    #endregion

    #region Singleton
    private static UndoTimeRevertController instance;

    public static UndoTimeRevertController Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<UndoTimeRevertController>();

                if (instance == null) {
                    instance = new GameObject().AddComponent<UndoTimeRevertController>();
                }
            }
            return instance;
        }
    }
    #endregion

    #region Debuging
    /// <summary>
    /// Debug button in the top-left 200 by 60 pixel area that starts an undo on click.
    /// </summary>
    public void OnGUI() {
        if (GUI.Button(new Rect(0, 0, 200, 60), "StartLoad")) {
            StartLoadUndo();
        }
    }
    #endregion

    #region Main method
    public void Init(DataSaver previuos) {
        DataOfPreviousMove = previuos;
    }

    public void StartLoadUndo() {
        // An undo whose dummies are still moving is finished first, so its dummies, lists and
        // callbacks do not mix into this one.
        if (FinalDummyPucks != null) {
            ResetCurrentPuxSpriteAndDisableDummy();
            ResetAll();
        }
        if (DataOfPreviousMove == null || DataOfPreviousMove.PuckInfo == null || DataOfPreviousMove.PuckInfo.Length == ZERO) {
            DataOfPreviousMove = Save2Controller.Instance.GetLastSave();
        }
        if (DataOfPreviousMove == null) {                                                                             //If null - return;
            return;
        }
        SetCurrentSituation();                                                                          //Save whole puzzle in current moment
        PositionateUndoDummyPuck();                                                                     //Generate dummy puxes in position of current situation
        DisablePuxSprite();

        GetInfoAboutPreviousMove();                                                                     //Save info about puzzle which player want to load 

        // Phantom dummies start their destroy animation before matching, and matching takes only
        // active dummies.
        Lib.ArrayPassingThrough<PuckUndoBehaviour>(DummyPucks, DisablePhantomPuck);
        FindAllEqualsPux();                                                                             //Searching and dependent equals puzzle

        FindNotEqualsCurrentPux();                                                                      //Save pux that isn't matches with the previous save               
        FindNotEqualsPrevPux();

        SetDummyPuxInCurrentSituation();                                                                //Dependent equalsObj and anoter pux and add into one array   

        ResetCurrentPuxSpriteAndDisable();                                                              //After loading, current save will be lose and current save puzzle will be replaced the after puzzle
        // The restored pucks are hidden only while dummies still move: moves that ended before the
        // restore have already run the cleanup that shows the pucks again.
        Save2Controller.Instance.LoadUndo(() => { if (FinalDummyPucks != null) DisablePuxSprite(); }); //Restore save

        Lib.ArrayPassingThrough<PuckUndoBehaviour>(FinalDummyPucks, Moving);                 //Dummy puzzle moving to current positions starts
    }

    #region Init

    private void SetCurrentSituation() {
        CurrentSituation = new DataSaver();
        CurrentSituation.CurrentScore = ScoreController.Instance.Score;
        CurrentSituation.PuckInfo = Save2Controller.Instance.FindAllPux();
        CurrentSituation.MultiplyInfo = Save2Controller.Instance.FindAllMultiply();
    }

    /// <summary>
    /// One pooled dummy per puck of CurrentSituation, carrying that puck's sprite, position,
    /// phantom state and score; SetCurrentSituation must run first.
    /// </summary>
    public void PositionateUndoDummyPuck() {
        DummyPucks = new PuckUndoBehaviour[CurrentSituation.PuckInfo.Length];
        for (int i = 0; i < CurrentSituation.PuckInfo.Length; i++) {
            PuckUndoBehaviour newPux = PoolManagerPuck.Instance.GetObjectByHash("UndoDummyPuck") as PuckUndoBehaviour;
            newPux.Init(PuckController.Instance.GetSpriteByScore(CurrentSituation.PuckInfo[i].Score), CurrentSituation.PuckInfo[i].Position, CurrentSituation.PuckInfo[i].IsPhantomState, CurrentSituation.PuckInfo[i].Score);
            DummyPucks[i] = newPux;
        }
    }

    /// <summary>
    /// Copies the previous move into fresh PositionInfo objects, so every IsHaveEquals flag starts
    /// false for this undo.
    /// </summary>
    private void GetInfoAboutPreviousMove() {
        InfoAboutPreviousMove = new PositionInfo[DataOfPreviousMove.PuckInfo.Length];
        for (int i = 0; i < DataOfPreviousMove.PuckInfo.Length; i++) {
            InfoAboutPreviousMove[i] = new PositionInfo();
            InfoAboutPreviousMove[i].Position = DataOfPreviousMove.PuckInfo[i].Position;
            InfoAboutPreviousMove[i].Score = DataOfPreviousMove.PuckInfo[i].Score;
            InfoAboutPreviousMove[i].IsPhantom = DataOfPreviousMove.PuckInfo[i].IsPhantomState;
        }
    }

    private void DisablePhantomPuck(int i) {
        if (DummyPucks[i].IsPhantom) {
            DummyPucks[i].PlayDestroyanimation();
        }
    }
    #endregion

    /// <summary>
    /// Greedy first-fit pairing by score alone: each active dummy takes the first unpaired previous
    /// puck with the same score, and its own flag blocks further pairings. Example: current scores
    /// 2, 2, 4 and previous 2, 4, 8 pair dummy 0 with the 2 and dummy 2 with the 4; dummy 1 and the
    /// previous 8 stay unpaired.
    /// </summary>
    private void FindAllEqualsPux() {
        for (int i = 0; i < DummyPucks.Length; i++) {
            for (int j = 0; j < InfoAboutPreviousMove.Length; j++) {
                if (DummyPucks[i].gameObject.activeSelf && DummyPucks[i].Score == InfoAboutPreviousMove[j].Score
                    && !DummyPucks[i].IsHaveEquals && !InfoAboutPreviousMove[j].IsHaveEquals) {
                    DummyPucks[i].SetMoveTo(InfoAboutPreviousMove[j].Position);
                    DummyPucks[i].IsHaveEquals = true;
                    InfoAboutPreviousMove[j].IsHaveEquals = true;

                    equalsObj.Add(new EqualsObject(InfoAboutPreviousMove[j], DummyPucks[i]));
                }
            }
        }
    }

    private void FindNotEqualsCurrentPux() {
        for (int i = 0; i < DummyPucks.Length; i++) {
            if (!DummyPucks[i].IsHaveEquals && DummyPucks[i].gameObject.activeSelf) {
                NotEqualsCurrentPuck.Add(DummyPucks[i]);
            }
        }
    }

    private void FindNotEqualsPrevPux() {
        for (int i = 0; i < InfoAboutPreviousMove.Length; i++) {
            if (!InfoAboutPreviousMove[i].IsHaveEquals) {
                NotEqualsPrevPuck.Add(InfoAboutPreviousMove[i]);
            }
        }
    }

    /// <summary>
    /// FinalDummyPucks holds the paired dummies followed by one new dummy per unpaired previous
    /// puck. In the example above it has 3 entries: dummies 0 and 2, then an 8 that starts at dummy
    /// 1's position and moves to the old 8's place, while dummy 1 plays its destroy animation.
    /// </summary>
    private void SetDummyPuxInCurrentSituation() {
        int count = 0;
        FinalDummyPucks = new PuckUndoBehaviour[equalsObj.Count + NotEqualsPrevPuck.Count];
        for (int i = 0; i < DummyPucks.Length; i++) {
            PuckUndoBehaviour current = DummyPucks[i];
            if (current.gameObject.activeSelf && current.IsHaveEquals) {
                FinalDummyPucks[count] = current;
                count++;
            }

        }

        for (int i = 0; i < NotEqualsPrevPuck.Count; i++) {
            PuckUndoBehaviour newPux = PoolManagerPuck.Instance.GetObjectByHash("UndoDummyPuck") as PuckUndoBehaviour;
            Vector3 pos;
            // The new dummy starts at the position of a random unpaired current dummy (the int
            // Random.Range excludes Count); when none is left it starts at its own target
            // position.
            if (NotEqualsCurrentPuck.Count > 0) {
                pos = NotEqualsCurrentPuck[Random.Range(0, NotEqualsCurrentPuck.Count)].SelfTransform.position;
            }
            else {
                pos = NotEqualsPrevPuck[i].Position;
            }
            newPux.Init(PuckController.Instance.GetSpriteByScore(NotEqualsPrevPuck[i].Score), pos, false, NotEqualsPrevPuck[i].Score);
            newPux.SetMoveTo(NotEqualsPrevPuck[i].Position);
            FinalDummyPucks[count] = newPux;
            count++;
        }

        for (int i = 0; i < NotEqualsCurrentPuck.Count; i++) {
            NotEqualsCurrentPuck[i].PlayDestroyanimation();
        }

    }

    /// <summary>
    /// Every final dummy reports to OnFinishAllMove when its move back ends.
    /// </summary>
    private void Moving(int i) {
        FinalDummyPucks[i].StartMoveBack(OnFinishAllMove);
    }

    /// <summary>
    /// Shows every real puck's sprite again and deactivates the puck, so no current puck is active
    /// when LoadUndo is called right after.
    /// </summary>
    private void ResetCurrentPuxSpriteAndDisable() {
        PuckGeneric[] pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int i = 0; i < pux.Length; i++) {
            pux[i].MySprite.enabled = true;
            pux[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows every real puck again and clears each final dummy's OnFinish before deactivating it;
    /// runs at the end of an undo and when a new undo interrupts one, and both callers first make
    /// sure FinalDummyPucks is set.
    /// </summary>
    private void ResetCurrentPuxSpriteAndDisableDummy() {
        PuckGeneric[] pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        Debug.LogError("Length = " + pux.Length);
        for (int i = 0; i < pux.Length; i++) {
            pux[i].MySprite.enabled = true;
        }
        for (int i = 0; i < FinalDummyPucks.Length; i++) {
            FinalDummyPucks[i].OnFinish = null;
            FinalDummyPucks[i].gameObject.SetActive(false);
        }
    }

    private void DisablePuxSprite() {
        PuckGeneric[] pux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int i = 0; i < pux.Length; i++) {
            pux[i].MySprite.enabled = false;
        }
    }

    /// <summary>
    /// Cleanup happens on the call that finds the counter at Length - 1, the last finish: with 3
    /// dummies the first two calls raise it to 1 and 2, and the third sees 2 &gt;= 2. With no final
    /// dummies no call arrives, so the arrays stay set until the next StartLoadUndo clears them.
    /// </summary>
    private void OnFinishAllMove() {
        if (CountOfFinishedMoves >= FinalDummyPucks.Length - 1) {
            ResetCurrentPuxSpriteAndDisableDummy();
            ResetAll();
        }
        else {
            CountOfFinishedMoves++;
        }
    }

    /// <summary>
    /// Returns every shared field to its empty state; a null FinalDummyPucks is what StartLoadUndo
    /// and the LoadUndo callback read as no undo running.
    /// </summary>
    private void ResetAll() {
        DataOfPreviousMove = new DataSaver();
        CurrentSituation = new DataSaver();

        DummyPucks = null;
        InfoAboutPreviousMove = null;
        
        NotEqualsCurrentPuck = new List<PuckUndoBehaviour>();
        NotEqualsPrevPuck = new List<PositionInfo>();
        equalsObj = new List<EqualsObject>();

        FinalDummyPucks = null;

        CountOfFinishedMoves = 0;
    }
    #endregion

    #region Data balance

    /// <summary>
    /// A puck of the previous move: where it was, its score, whether it was a phantom, and whether
    /// a dummy of the current board has been matched to it.
    /// </summary>
    [System.Serializable] public class PositionInfo {
        public Vector2 Position;
        public int Score;
        public bool IsPhantom;
        public bool IsHaveEquals;
    }

    /// <summary>
    /// Pairs a previous puck with the dummy matched to it; only the number of pairs is read, to
    /// size FinalDummyPucks.
    /// </summary>
    [System.Serializable] public class EqualsObject{
        public PositionInfo PreviousSave;
        public PuckUndoBehaviour CurrentSave;

        public EqualsObject(PositionInfo prev, PuckUndoBehaviour current) {
            PreviousSave = prev;
            CurrentSave = current;
        }
    }

    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Keeps the first instance across scene loads and destroys the GameObject of any later
    /// duplicate.
    /// </summary>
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
