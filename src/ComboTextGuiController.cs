/*
 * Shows combo feedback. SetX(x) picks the sprite and praise at index x - 2, grants one move in
 * limit-move mode, and reports the combo to analytics, achievements and stats. SetText shows plain
 * text whose alpha FixedUpdate drives from AnimColor for two seconds. While enabled, the object
 * listens to LevelGenerator.OnLoose, and Deactivating hides every child and disables the object.
 */
using UnityEngine;

public class ComboTextGuiController : MimelixMonoBehaviour
{

    public SpriteRenderer ComboSprite;
    public Sprite[] Sprites;

    public string[] Praises;
    public SpriteRenderer SpriteRenderer;
    public TextMesh Text;
    public AnimationCurve AnimColor;
    public Color color;
    public Color TextColor;

    private float timer;

    private bool animate;
    private Color mColor;

    void OnEnable()
    {
        // SelfAnimator is re-enabled on each activation. The OnLoose subscription made here is
        // undone in OnDisable.
        SelfAnimator.enabled = true;
        LevelGenerator.Instance.OnLoose += new LevelGenerator.EventHandler(Deactivating);
        timer = 0;
    }

    public void SetX(int x)
    {
        if (PuckController.Instance.GameMode == GameMode.LimitMoveMode)
        {
            PuckController.Instance.PlusMovesInLimitMoveMode(1);
        }
        // x must be at least 2. x = 2 uses Praises[0] and Sprites[0], and an x larger than either
        // array's length plus one throws IndexOutOfRangeException.
        GUIWrapper.Instance.ParameterPraise.Value = Praises[x - 2];
        GUIWrapper.Instance.CommandPanelPraiseShow.Execute();

        ComboSprite.gameObject.SetActive(true);
        SpriteRenderer.gameObject.SetActive(true);
        Text.gameObject.SetActive(false);
        SpriteRenderer.sprite = Sprites[x - 2];
        
        // The maximum is raised, and its event sent, only when x strictly beats the session's best
        // so far.
        if (AnaliticsController.Instance.MaxComboInGamePlaySession < x) 
        {
            AnaliticsController.Instance.MaxComboInGamePlaySession = x;
            AnaliticsController.Instance.MaxComboEventTake();
        }

        // The text object was deactivated above, so its colour and "COMBO X" string stay hidden.
        // animate is not set here, so no fade starts.
        Text.color = color;
        Text.text = "COMBO X" + x;
        mColor = color;
        AnaliticsController.Instance.CombosInGamePlaySession++;
        AnaliticsController.Instance.ComboEventTake();
        AchievementsController.Instance.SetParameterCombo(x);
        StatsController.Instance.UpBestGameCombos(x);
    }
    public void SetText(string text)
    {
        ComboSprite.gameObject.SetActive(false);
        SpriteRenderer.gameObject.SetActive(false);
        Text.gameObject.SetActive(true);
        Text.color = TextColor;
        Text.text = text;
        mColor = TextColor;
        animate = true;
    }
    public void FixedUpdate()
    {
        if (animate)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. At the 0.02 s default,
            // the fade lasts about 100 steps before stopping.
            timer += Time.deltaTime;
            Text.color = new Color(mColor.r, mColor.g, mColor.b, AnimColor.Evaluate(timer));
            // Once timer passes 2 the curve is no longer sampled, so the text keeps the last alpha
            // it was given.
            if (timer > 2)
            {
                animate = false;
                timer = 0;
            }
        }
    }
    public void OnDisable()
    {
        // A fresh delegate still removes the earlier subscription, because delegates compare equal
        // by target and method. Removing one that isn't subscribed does nothing.
        LevelGenerator.Instance.OnLoose -= new LevelGenerator.EventHandler(Deactivating);
    }

    public void Awake()
    {
        ComboSprite.gameObject.SetActive(false);
        SpriteRenderer.gameObject.SetActive(false);
        Text.gameObject.SetActive(false);
    }

    public void Deactivating()
    {
        ComboSprite.gameObject.SetActive(false);
        SpriteRenderer.gameObject.SetActive(false);
        Text.gameObject.SetActive(false);
        LevelGenerator.Instance.OnLoose -= new LevelGenerator.EventHandler(Deactivating);
        // SetActive(false) triggers OnDisable, which repeats the unsubscribe above harmlessly.
        this.gameObject.SetActive(false);
    }

    void XBonusSetting(int x)
    {
        // Only combos of 3 or more change probabilities. After resetting, x = 3 sets PucksData[2],
        // x = 4 sets PucksData[1], and 5 or more sets PucksData[0] to 100.
        if (x >= 3)
        {
            ResetProbabalityOfXBonus();
            if (x == 3)
            {
               GamePlayObjectsGenerator.Instance.PucksData[2].Probability = 100;
            }
            else if (x == 4)
            {
                GamePlayObjectsGenerator.Instance.PucksData[1].Probability= 100;
            }
            else
            {
                GamePlayObjectsGenerator.Instance.PucksData[0].Probability = 100;
            }
        }
    }

    void ResetProbabalityOfXBonus()
    {
        GamePlayObjectsGenerator.Instance.ResetProbabalityOfXBonus();
    }
}
