/*
 * Keeps a fixed-length history of DataSaver slots, with the last slot holding the newest snapshot.
 * Saving shifts each snapshot one slot older, dropping slot 0, and writes the current scene into
 * the last slot. An undo restores the newest snapshot, deletes it, and shifts the rest one slot
 * newer, leaving slot 0 null. Load restores the newest snapshot at startup or starts fresh
 * generation when it has no pucks. Both loads run 0.2 s later through
 * WithoutIgnoringPauseController. Pausing the application rewrites the newest slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Save2Controller : MimelixMonoBehaviour
{
    public static Save2Controller Instance;

    public int Test;
    public DataSaver[] Data_Saver;
    public List<PuckInformation> puxInformation = new List<PuckInformation>();
    public List<MultiplyInformation> multiplyInformation = new List<MultiplyInformation>();
    Action OnUndoLoading = null;

    public void Init()
    {
        for (int a = 0; a < Data_Saver.Length; a++)
        {
            // Every element must already be non-null here; each one loads the slot matching its
            // index.
            Data_Saver[a].LoadData(a.ToString());
        }
        // If the newest slot has no pucks, the whole history is treated as unusable and every slot
        // is deleted.
        if (Data_Saver[Data_Saver.Length - 1].PuckInfo == null || Data_Saver[Data_Saver.Length - 1].PuckInfo.Length == 0)
        {
            for (int a = 0; a < Data_Saver.Length; a++)
            {
                Data_Saver[a].ResetSave();
            }
        }
    }

    public void RestartAndResetSave()
    {
        StatsController.Instance.CleanValuesForSession();
        ScoreController.Instance.SetScore(0);

        // Saves are deleted before the level is regenerated, and the pause is lifted only after
        // both.
        ResetSave();
        LevelGenerator.Instance.Init();

        Timer.Instance.SetPause(false);
    }

    public void ResetSave()
    {
        // An undo leaves slot 0 null (LoadUndoInvoke), so a null slot is skipped.
        for (int a = 0; a < Data_Saver.Length; a++)
        {
            Data_Saver[a]?.ResetSave();
        }
    }

    /// <summary>
    /// Сбрасываем состояние сохранения после того как был сделан последний 
    /// undo, который мы не хотим использовать на данный момент.
    /// </summary>
    public void ResetUndoSaving()
    {
        // Writes storage only when the newest slot is marked unable to move.
        if (Data_Saver[Data_Saver.Length - 1].StateCanMoving == false)
        {
            Data_Saver[Data_Saver.Length - 1].SetMoveState(true);
        }
    }

    public void Saving()
    {
        // Example with length 3: new[1] copies old[2] with counter 1, new[0] copies old[1] with
        // counter 0, and old[0] is dropped. Each constructor writes to PlayerPrefs at once, so the
        // stored keys shift along with the array.
        var Old_Saver = Data_Saver;
        Data_Saver = new DataSaver[Old_Saver.Length];

        for (int a = Data_Saver.Length - 2; a >= 0; a--)
        {
            Data_Saver[a] = new DataSaver(Old_Saver[a + 1], a);
            // Every older slot is stored as able to move, whatever the copied snapshot held.
            Data_Saver[a].SetMoveState(true);
        }
        // The newest slot is built from the live scene and saved.
        Data_Saver[Data_Saver.Length - 1] = new DataSaver(FindAllPux(), FindAllMultiply(), PuckController.Instance.IsPuckCanMoving, ScoreController.Instance.Score, Data_Saver.Length - 1);
    }

    public void RewriteSaving()
    {
        // Overwrites only the newest slot with the live scene, without shifting history.
        Data_Saver[Data_Saver.Length - 1] = new DataSaver(FindAllPux(), FindAllMultiply(), PuckController.Instance.IsPuckCanMoving, ScoreController.Instance.Score, Data_Saver.Length - 1);
    }

    public void LoadUndo(Action onUndoLoading)
    {
        OnUndoLoading = onUndoLoading;
        WithoutIgnoringPauseController.Instance.InvokeTimer(this.gameObject, LoadUndoInvoke, 0.2f);
    }

    public void LoadUndo()
    {
        // Leaves OnUndoLoading as it was, so a callback stored by an earlier call is still run.
        WithoutIgnoringPauseController.Instance.InvokeTimer(this.gameObject, LoadUndoInvoke, 0.2f);
    }

    public void Load()
    {
        WithoutIgnoringPauseController.Instance.InvokeTimer(this.gameObject, LoadInvoke, 0.2f);
    }

    /// <summary>
    /// Если последнее сохранение не пригодно для использования отдаем null.
    /// Иначе отдаем это сохранение.
    /// </summary>
    /// <returns></returns>
    public DataSaver GetLastSave()
    {
        if (Data_Saver == null)
        {
            return null;
        }
        // A save is only offered when both the newest and the previous slot hold pucks. The array
        // therefore needs at least two elements.
        if (
            Data_Saver[Data_Saver.Length - 1] == null ||
            Data_Saver[Data_Saver.Length - 1].PuckInfo == null ||
            Data_Saver[Data_Saver.Length - 1].PuckInfo.Length == 0
            )
        {
            return null;
        }
        if (
            Data_Saver[Data_Saver.Length - 2] == null ||
            Data_Saver[Data_Saver.Length - 2].PuckInfo == null ||
            Data_Saver[Data_Saver.Length - 2].PuckInfo.Length == 0
            )
        {
            return null;
        }

        return Data_Saver[Data_Saver.Length - 1];
    }

    void LoadInvoke()
    {
        // With no pucks saved, all active pooled objects are hidden and generation starts from
        // scratch.
        if (Data_Saver[Data_Saver.Length - 1].PuckInfo == null || Data_Saver[Data_Saver.Length - 1].PuckInfo.Length == 0)
        {
            PuckGeneric[] curentPux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
            for (int a = 0; a < curentPux.Length; a++)
            {
                curentPux[a].gameObject.SetActive(false);
            }

            MultiplyGeneric[] curentMultiply = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<MultiplyGeneric>();
            for (int a = 0; a < curentMultiply.Length; a++)
            {
                curentMultiply[a].gameObject.SetActive(false);
            }

            PuckController.Instance.ResetSpawns();

            GamePlayObjectsGenerator.Instance.StartGeneration();
        }
        else
        {
            GamePlayObjectsGenerator.Instance.SetSecondGenerqating();

            // The slot is re-read from PlayerPrefs before rebuilding, with isUndoLoad false, so
            // the saved move state and spawns are applied.
            GenerationOfLoadedPux(Data_Saver[Data_Saver.Length - 1].LoadData((Data_Saver.Length - 1).ToString()), false);
            ResetEmptySlots();
        }
    }

    void LoadUndoInvoke()
    {
        if (Data_Saver[Data_Saver.Length - 1].PuckInfo == null || Data_Saver[Data_Saver.Length - 1].PuckInfo.Length == 0)
        {
            return;
        }

        // The newest slot is rebuilt in the scene and its keys deleted before the shift. The shift
        // then writes old[last-1] into the last slot's keys, which the earlier deletion would
        // otherwise erase.
        var data = Data_Saver[Data_Saver.Length - 1].LoadData((Data_Saver.Length - 1).ToString());
        GenerationOfLoadedPux(data, true);
        data.ResetSave();

        var Old_Saver = Data_Saver;
        Data_Saver = new DataSaver[Old_Saver.Length];

        // Example with length 3: new[2] copies old[1], new[1] copies old[0], and new[0] stays
        // null. A null old slot leaves its target null as well.
        for (int a = Data_Saver.Length - 1; a > 0; a--)
        {
            if (Old_Saver[a - 1] != null)
            {
                Data_Saver[a] = new DataSaver(Old_Saver[a - 1], a); 
            }
        }
        // Any remaining slot without pucks has its keys deleted.
        ResetEmptySlots();
    }

    void ResetEmptySlots()
    {
        for (int a = 0; a < Data_Saver.Length; a++)
        {
            if (Data_Saver[a] != null)
            {
                if (Data_Saver[a].PuckInfo == null || Data_Saver[a].PuckInfo.Length == 0)
                {
                    Data_Saver[a].ResetSave();
                } 
            }
        }
    }

    void GenerationOfLoadedPux(DataSaver data, bool isUndoLoad)
    {
        PuckGeneric[] curentPux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int a = 0; a < curentPux.Length; a++)
        {
            curentPux[a].gameObject.SetActive(false);
        }

        MultiplyGeneric[] curentMultiply = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<MultiplyGeneric>();
        for (int a = 0; a < curentMultiply.Length; a++)
        {
            curentMultiply[a].gameObject.SetActive(false);
        }

        // Multiply objects are generated before pucks. Callers check only PuckInfo, so
        // MultiplyInfo must also be non-null.
        for (int a = 0; a < data.MultiplyInfo.Length; a++)
        {
            GamePlayObjectsGenerator.Instance.GenerateMultiply(data.MultiplyInfo[a].Hash, data.MultiplyInfo[a].Position);
        }
        for (int a = 0; a < data.PuckInfo.Length; a++)
        {
            GamePlayObjectsGenerator.Instance.GeneratePuckFromSave(data.PuckInfo[a].Score, data.PuckInfo[a].Position, data.PuckInfo[a].IsPhantomState);
        }
        ScoreController.Instance.SetScore(data.CurrentScore);

        if (isUndoLoad)
        {
            // The undo callback runs once and is then cleared. Spawns are emptied and pucks are
            // allowed to move.
            if (OnUndoLoading != null)
            {
                OnUndoLoading();
                OnUndoLoading = null;
            }
            GamePlayObjectsGenerator.Instance.Spawns.Clear();
            PuckController.Instance.IsPuckCanMoving = true;
        }
        else
        {
            // A stored state of false triggers PuckController's Loosing before the saved spawns
            // are loaded.
            PuckController.Instance.IsPuckCanMoving = data.StateCanMoving;
            if (PuckController.Instance.IsPuckCanMoving == false)
            {
                PuckController.Instance.Loosing();
            }

            PuckController.Instance.LoadSpawns(data);
        }
    }

    public PuckInformation[] FindAllPux()
    {
        puxInformation = new List<PuckInformation>();

        // GetComponentsInChildren without includeInactive returns only active components, so
        // deactivated pooled pucks are not saved.
        PuckGeneric[] allPux = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<PuckGeneric>();
        for (int a = 0; a < allPux.Length; a++)
        {
            puxInformation.Add(new PuckInformation(allPux[a]));
        }
        return puxInformation.ToArray();

    }

    public MultiplyInformation[] FindAllMultiply()
    {
        multiplyInformation = new List<MultiplyInformation>();

        MultiplyGeneric[] allMultiply = PoolManagerPuck.Instance.SelfTransform.GetComponentsInChildren<MultiplyGeneric>();
        for (int a = 0; a < allMultiply.Length; a++)
        {
            multiplyInformation.Add(new MultiplyInformation(allMultiply[a]));
        }
        return multiplyInformation.ToArray();
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Init();
    }

    void OnApplicationPause(bool state)
    {
        // The save runs when the application is paused, and only while more than one puck exists
        // and pucks can move.
        if (state)
        {
            if (PuckController.Instance.PucksCount > 1 && PuckController.Instance.IsPuckCanMoving)
            {
                Debug.LogError("saving");
                RewriteSaving();
            }
        }
    }
}
