/*
 * Plays the "Money" sound and shows a pooled combo text reading "+score" one and a half units
 * below the generated object.
 */
using UnityEngine;

public static class GenerateExtention
{
    public static void SetTextScore(this IGenerate generate, int score)
    {
        AudioController.Instance.PlayAudio("Money");
        var comboObject = PoolManagerCombo.Instance.GetObjectByHash("Combo") as ComboTextGuiController;
        comboObject.SelfTransform.position = generate.Position - Vector3.up * 1.5f;
        comboObject.SetText("+" + score);
    }
}
