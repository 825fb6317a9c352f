/*
 * Subclasses MimelixMonoBehaviour without adding any members, so only inherited behaviour applies.
 */
using UnityEngine;

public class BackgroundGeneric : MimelixMonoBehaviour {
}
