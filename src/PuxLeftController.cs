/*
 * Holds the image and text of the pucks-left display; BarController toggles both and sets the
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuxLeftController : MimelixMonoBehaviour {

    public Image sprite;
    public Text text;

    public void SetText(string text)
    {
        this.text.text = text;
    }

    void Awake()
    {
        sprite = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
    }

}
