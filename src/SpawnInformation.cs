/*
 * A serializable record of one spawn time, which stays zero when built without arguments.
 */
using System;
using Xtension;
using UnityEngine;

[Serializable]
public class SpawnInformation {
	public float TimeToSpawn;

	public SpawnInformation() {
	}

	public SpawnInformation(float time) {
		TimeToSpawn = time;
	}
}
