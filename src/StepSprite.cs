/*
 * A serializable entry that pairs a sprite and a color with a score.
 */
using System;
using UnityEngine;
using Xtension;

[Serializable]
public class StepSprite {
	public Sprite sprite;
	public int score;
	public Color color;

	public StepSprite() {
	}
}
