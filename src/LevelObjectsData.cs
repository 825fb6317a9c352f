using System;
using UnityEngine;

[System.Serializable]
public class LevelObjectsData {

    public String Hash;
    public int CountMin;
    public int CountMax;
    public int CountPool;
}
