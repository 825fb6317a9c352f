using UnityEngine;

/// <summary>
/// Has no members; it only provides the MimelixMonoBehaviour base.
/// </summary>
public class ArrowController : MimelixMonoBehaviour {

}
