/*
 * Singleton set in Awake. When Init is called, it takes a random object from the background pool,
 * renames it "Background" and keeps a reference to it in mBackground.
 */
using UnityEngine;

public class BackgroundGenerator : MimelixMonoBehaviour {
	public string BackgroundHash;

	private float mSizeX = 0;
	private float mSizeY = 0;

	public static BackgroundGenerator Instance;
	private MimelixMonoBehaviour mBackground;
	void Awake()
	{
		Instance = this;
	}

	public void Init()
	{
		FindSize();
		Generate();
	}

	void FindSize()
	{
		
	}

	void Generate()
	{
		mBackground = PoolManagerBackground.Instance.GetObjectByRandom();
		mBackground.name = "Background";
	}
}
