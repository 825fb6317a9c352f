/*
 * Initialises the environment in a fixed order: field grid, border edges, edge sprites, then
 * background.
 */
using UnityEngine;

public class EnvironmentGenerator : MimelixMonoBehaviour {
	public static EnvironmentGenerator Instance;
	void Awake()
	{
		Instance = this;
	}
	public void Init()
	{
		FieldGenerator.Instance.Init();
		EdgeGenerator.Instance.Init();
        EdgeSpriteController.Instance.Init();
		BackgroundGenerator.Instance.Init();
	}
}
