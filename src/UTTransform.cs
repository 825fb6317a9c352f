using UnityEngine;

/// <summary>
/// Transform helpers.
/// </summary>
public static class UTTransform
{
    /// <summary>
    /// Sets the target's scale and moves it so that the pivot keeps its place on screen.
    /// </summary>
    public static void ScaleAround(Transform target, Vector3 pivot, Vector3 newScale)
    {
        Vector3 offset = target.position - pivot;
        Vector3 oldScale = target.localScale;
        Vector3 ratio = new Vector3(
            oldScale.x == 0 ? 1 : newScale.x / oldScale.x,
            oldScale.y == 0 ? 1 : newScale.y / oldScale.y,
            oldScale.z == 0 ? 1 : newScale.z / oldScale.z);

        target.localScale = newScale;
        target.position = pivot + new Vector3(offset.x * ratio.x, offset.y * ratio.y, offset.z * ratio.z);
    }
}
