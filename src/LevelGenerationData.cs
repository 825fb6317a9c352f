/*
 * Serializable list of per-hash spawn count and pool size settings.
 */
using UnityEngine;

[System.Serializable]
public class LevelGenerationData
{
    public LevelObjectsData[] Objects;
}
