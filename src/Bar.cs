/*
 * One circle in a row that shows how far a count has reached. BarController passes the count and
 * this circle's 1-based position to SetState. The circle derives a state from 0 to 4, plays a
 * one-off pop when the count first reaches it, and fades toward that state's colour over
 * COLOR_ANI_TIME. While Timer is not paused, Update also plays looping scale pulses driven by
 * BarController's almost-full and full flags, and the circle takes its Empty and Full sprites from
 * BarController.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MimelixMonoBehaviour {

    public Image sprite;

    public Color EmptyColor;
    public Color[] StateColors;

    private const float COLOR_ANI_TIME = 0.9f;

    [HideInInspector]
    public int CurrentState;
    private bool isAnimating;
    private bool isAnimatingFull;
    private bool isAnimatingAlmostFull;
    private bool isColorAnimating;
    private float colorAniTime;
    private float[] speedColor = new float[3];
    public AnimationCurve Anim;
    public AnimationCurve AnimAlmostFull;
    public AnimationCurve AnimFull;
    public AnimationCurve AnimFullForPuxLeft;
    private float timer = 0;
    private float timerAlmostFull = 0;
    private float timerFull = 0;
    private float EmptyScale = 1;

    public void SetState(int value ,int positionInBar)
    {
        // Checked before CurrentState changes: the pop plays only when the circle was empty and
        // the count now equals its position, that is, the count has just reached it.
        if (CurrentState == 0 && positionInBar - value == 0)
            Animate();

        // The state is how far the count extends past this circle, clamped to 0..4. Value 5 at
        // position 3 gives 3; value 2 at position 3 gives 0, which is empty; value 9 at position 2
        // gives 8, clamped to 4. State n uses StateColors[n-1], so four colours cover every case.
        CurrentState = value - positionInBar + 1;

        if (CurrentState < 0)
        {
            CurrentState = 0;
        }
        else if (CurrentState > 4)
        {
            CurrentState = 4;
        }

        if (CurrentState > 0)
        {
            SetColor(CurrentState - 1);
        }
        else
        {
            SetEmpltyColor();
        }
    }

    void SetColor(int val)
    {
        sprite.sprite = BarController.Instance.Full;
        for (int i = 0; i < speedColor.Length; i++)
        {
            // The per-channel rate is the distance to the target divided by 0.9, so red going from
            // 0.1 to 1.0 changes by 1.0 per second. Only r, g and b are stepped.
            speedColor[i] = (StateColors[val][i] - sprite.color[i]) / COLOR_ANI_TIME;
        }
        isColorAnimating = true;
        colorAniTime = 0;
    }

	void Animate()
    {
		// The pop is skipped while either pulse runs, because those pulses also write the scale
		// every frame.
		if(BarController.Instance.isFullBar == false && BarController.Instance.isAlmostFullBar == false)
        	isAnimating = true;
    }

    void Awake()
    {
        sprite = GetComponent<Image>();
        // Stores the starting scale so that SetEmpltyColor can restore it after a pop or a pulse.
        EmptyScale = SelfTransform.localScale.x;
    }

    void Start()
    {
        SetEmpltyColor();
    }

    void SetEmpltyColor()
    {
        SelfTransform.localScale = new Vector3(EmptyScale, EmptyScale, EmptyScale);
        sprite.color = EmptyColor;
        sprite.sprite = BarController.Instance.Empty;
        // Clears the full flag once the puck count is below the full threshold, which is 11 by
        // default.
        if(PuckController.Instance.PucksCount < BarController.Instance.CountForFullAnimation)
            BarController.Instance.isFullBar = false;
            
    }

    void Update()
    {
        if (Timer.Instance.Pause)
            return;

        // The almost-full pulse runs only on lit circles and restarts every 1.4 seconds.
        if(BarController.Instance.isAlmostFullBar == true && CurrentState > 0)
        {
            timerAlmostFull += Time.deltaTime;
            float scale = AnimAlmostFull.Evaluate(timerAlmostFull);
            SelfTransform.localScale = new Vector3(scale, scale, scale);
            if(timerAlmostFull >= 1.4f)
            {
                timerAlmostFull = 0;
            }
        }

        if (BarController.Instance.isFullBar == true)
        {
            // Adding 0.01 each frame ties the cycle to frame rate. At 60 fps each frame adds about
            // 0.0267, so 15 units take about 9.4 seconds.
            timerFull += Time.deltaTime + 0.01f;
            float scale = AnimFull.Evaluate(timerFull);
            SelfTransform.localScale = new Vector3(scale, scale, scale);
            if(timerFull >= 15)
            {
                timerFull = 0;
            }
        }

        // The Color constructor used below sets alpha to 1. Because this scale block runs last,
        // the pop's scale overrides any pulse scale in the same frame.
        if (isColorAnimating)
        {
            colorAniTime += Time.deltaTime;
            sprite.color = new Color(sprite.color[0] + speedColor[0] * Time.deltaTime, sprite.color[1] + speedColor[1] * Time.deltaTime, sprite.color[2] + speedColor[2] * Time.deltaTime);
            if (colorAniTime >= COLOR_ANI_TIME)
            {
                isColorAnimating = false;
            }
        }
        if (isAnimating)
        {
            timer += Time.deltaTime;
            float scale = Anim.Evaluate(timer);
            SelfTransform.localScale = new Vector3(scale, scale, scale);
            if (timer >= 1.5f)
            {
                isAnimating = false;
                timer = 0;
            }
        }
    }
}
