/*
 * Keeps the row of Bar circles and the pucks-left display in step with PuckController's puck
 * count. Start begins a self-repeating call that passes the count to SetValue every 0.2 seconds.
 * SetValue sets the almost-full and full flags that the Bar instances read, then gives every
 * circle the count and its 1-based position. While the bar is full, Update runs a 15-unit cycle
 * that scales the pucks-left display and switches between showing it and showing the circles.
 */
using UnityEngine;

public class BarController : MimelixMonoBehaviour {

    public static BarController Instance = null;

    private Bar[] barCircles;
    private PuxLeftController PuxLeft;
    public AnimationCurve AnimatePuxLeft;

    /// <summary>
    /// With the defaults, a count of exactly 10 is almost full and 11 or more is full. Because the
    /// almost-full test uses ==, 10 is the only almost-full value.
    /// </summary>
    public int CountForAlmostFullAnimation = 10;
    public int CountForFullAnimation = 11;

    public bool isFullBar = false;
    public bool isAlmostFullBar = false;
    public bool IsChangeCount;

    public Sprite Empty;
    public Sprite Full;

    private float timerFull = 0;
    private bool isPuxLeftSet;

    void Awake()
    {
        Instance = this;
        barCircles = GetComponentsInChildren<Bar>();
        PuxLeft = GetComponentInChildren<PuxLeftController>();
    }

    public void SetValue(int value)
    {
		if (value >= CountForFullAnimation) 
        {
			isFullBar = true;
			isAlmostFullBar = false;
            // Shows the maximum minus the current pucks, so 20 and 13 give "7". This branch leaves
            // visibility alone, and the cycle in Update handles the switching.
            PuxLeft.SetText((PuckController.Instance.MaxCountOfPucks - PuckController.Instance.PucksCount).ToString ());
		} 
        else if (value == CountForAlmostFullAnimation)
        {
            SetBarCircles();
			isFullBar = false;
			isAlmostFullBar = true;
        }
		else
        {
            SetBarCircles();
			isFullBar = false;
            isAlmostFullBar = false;
		}
		for (int i = 0; i < barCircles.Length; i++) 
        {
			// Circle i, in child order, gets state value minus i, so it is lit once the value
			// reaches i+1.
			barCircles [i].SetState(value, i + 1);
		}
    }
	

    public void SetPuxLeft()
    {
        if(PuxLeft.sprite.enabled == false)
        {
            PuxLeft.sprite.enabled = true;
            PuxLeft.text.enabled = true;
        }

        for (int i = 0; i < barCircles.Length; i++)
        {
            if (barCircles[i].sprite.enabled == true)
            {
                barCircles[i].sprite.enabled = false;
            }
        }
    }

    public void SetBarCircles()
    {
        if (PuxLeft.sprite.enabled == true)
        {
            PuxLeft.sprite.enabled = false;
            PuxLeft.text.enabled = false;
        }

        for (int i = 0; i < barCircles.Length; i++)
        {
            if (barCircles[i].sprite.enabled == false)
            {
                barCircles[i].sprite.enabled = true;
            }
        }
    }

    void Start()
    {
        SetNewValue();
    }

    void SetNewValue()
    {
        SetValue((int)PuckController.Instance.PucksCount);
        // Reschedules itself by method name, so the count is polled every 0.2 seconds for the
        // object's lifetime, and renaming the method stops the polling.
        Invoke("SetNewValue", 0.2f);
    }

    public void Update()
    {
        if (Timer.Instance.Pause)
            return;

        if (isFullBar)
        {
            timerFull += Time.deltaTime + 0.01f;
            float scale = AnimatePuxLeft.Evaluate(timerFull);
            PuxLeft.SelfTransform.localScale = new Vector3(scale, scale, scale);

            // Within each cycle, the pucks-left display replaces the circles at 6.75 and the
            // circles return at 14.25, and the timer resets at 15. isPuxLeftSet limits the switch
            // at 6.75 to once per cycle.
            if(timerFull >= 6.75f && !isPuxLeftSet)
            {
                isPuxLeftSet = true;

                SetPuxLeft();
            }

            if (timerFull >= 14.25f)
            {
                isPuxLeftSet = false;

                SetBarCircles();
            }

            if (timerFull >= 15)
            {
                timerFull = 0;
            }
        }

    }
}
