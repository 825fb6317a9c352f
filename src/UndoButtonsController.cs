/*
 * Declares a component class with no fields or methods.
 */
using UnityEngine;
using TileTypes;
using UnityEngine.UI;

public class UndoButtonsController : MonoBehaviour {
}
