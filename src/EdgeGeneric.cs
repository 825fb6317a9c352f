using UnityEngine;

public class EdgeGeneric : MimelixMonoBehaviour {

}
