using UnityEngine;
using DG.Tweening;

/// <summary>
/// The example how to create a new tutorial. 
/// Please, rename this file and class on your own.
/// </summary>

public class TemplateExample : MonoBehaviour {
}
