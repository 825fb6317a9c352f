/*
 * Moves a crown and its shadow from where they are toward the background's bottom point. GoAway
 * builds keyframed curves over CROWN_TIME for the X/Y position and scale of both objects and for
 * the shadow alpha, then sets both flags. Update samples the curves each frame, applying scale and
 * alpha at once but easing positions toward the sampled targets with Lerp. Once sampling ends and
 * the crown is close to its last target, CrownGeneric.DisableObject is called. Reset restores the
 * local pose for reuse.
 */
using UnityEngine;

public class SpriteCrown : MimelixMonoBehaviour
{
    /// <summary>
    /// Height added to the crown Y keys after the start and subtracted from the shadow Y keys, so
    /// the two separate vertically.
    /// </summary>
    private const float SCREEN_UP_CROWN_BEGIN = 0.2f;
    /// <summary>
    /// With CROWN_TIME 2.2 this fraction puts the lift key at 0.22 s; CENTER_TIME_PERCENT puts the
    /// middle key at 1.65 s.
    /// </summary>
    private const float UP_CROWN_PERCENT_TIME = 0.1f;
    private const float CROWN_SCALE = 1.95f;

    private const float CENTER_TIME_PERCENT = 0.75f;
    /// <summary>
    /// The middle X key lies 65% of the way from the start to the background center, e.g. start 0
    /// and center 10 give 6.5.
    /// </summary>
    private const float CENTER_X_PERCENT = 0.65f;

    private const float CROWN_UP_SCALE_SHADOW = 1.05f;
    private const float CROWN_UP_SHADOW_DOWN_KOEF = 1f;
    /// <summary>
    /// The shadow ends at its start scale times 1.05 × 1.3 × 1.95, about 2.66 times larger.
    /// </summary>
    private const float CROWN_SCALE_SHADOW_SCALE = 1.3f;

    /// <summary>
    /// Offsets are applied in steps: a tenth (0.36 in X, -0.43 in Y) at 0.22 s, three quarters at
    /// 1.65 s, and the full value at the end.
    /// </summary>
    private const float SHADOW_OFFSET_X = 3.6f;
    private const float SHADOW_OFFSET_Y = -4.3f;

    private const float CROWN_TIME = 2.2f;

    private const float ALPHA_SHADOW_FINAL = 0.05f;

    /// <summary>
    /// The Lerp factor per frame is 2 × deltaTime, about 0.033 at 60 fps, so positions trail behind
    /// the curves.
    /// </summary>
    private const float LERP_SPEED = 2f;

    /// <summary>
    /// Данный компонент нужно вызывать на префабе короны
    /// В нём устанавливаются кривые(переменные ниже), описывающие движение короны
    /// Также даётся начальное значение
    /// В Update() начинается движение
    /// </summary>

    public BackgroundGame back;

    public AnimationCurve[] crownCurvesPosition;
    public AnimationCurve[] crownCurvesScale;
    public AnimationCurve[] shadeCurvesPosition;
    public AnimationCurve[] shadeCurvesScale;

    public GameObject crown;
    public GameObject shade;
    public SpriteRenderer shade_Sprite;

    private AnimationCurve alphaShade;

    /// <summary>
    /// isAnimated means curves are still sampled; isLerp means positions are still easing toward
    /// the last sample.
    /// </summary>
    private bool isAnimated = false;
    private bool isLerp = false;

    private bool goUp = false;
    private bool goAway = false;

    private float currentTime;

    /// <summary>
    /// Fetched from this object inside GoAway and disabled once the motion finishes.
    /// </summary>
    private CrownGeneric Crown;

    private Vector3 crownPos;
    private Vector3 shadePos;


    public void GoAway()
    {
        if (back == null)
        {
            back = BackgroundGame.Instance;
        }

        if (Crown == null)
        {
            Crown = GetComponent<CrownGeneric>();
        }

        // Every curve starts from the current world position and scale, so calling GoAway again
        // restarts the flight from wherever the crown is now.
        crownCurvesPosition = new AnimationCurve[2];
        crownCurvesPosition[0] = new AnimationCurve();
        crownCurvesPosition[0].AddKey(0, crown.transform.position.x);
        crownCurvesPosition[0].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, crown.transform.position.x);
        crownCurvesPosition[0].AddKey(CROWN_TIME * CENTER_TIME_PERCENT, crown.transform.position.x + (back.center.position.x - crown.transform.position.x) * CENTER_X_PERCENT);
        crownCurvesPosition[0].AddKey(CROWN_TIME * 1, back.bot.position.x);
        crownCurvesPosition[1] = new AnimationCurve();

        float tempCrownUp = SCREEN_UP_CROWN_BEGIN;
        crownCurvesPosition[1].AddKey(0, crown.transform.position.y);
        crownCurvesPosition[1].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, crown.transform.position.y + tempCrownUp);
        crownCurvesPosition[1].AddKey(CROWN_TIME * CENTER_TIME_PERCENT, back.center.position.y + tempCrownUp);
        crownCurvesPosition[1].AddKey(CROWN_TIME, back.bot.position.y + tempCrownUp);

        crownCurvesScale = new AnimationCurve[2];
        crownCurvesScale[0] = new AnimationCurve();
        crownCurvesScale[0].AddKey(0, crown.transform.localScale.x);
        // The end key is an absolute scale of 1.95, not a multiple of the starting scale.
        crownCurvesScale[0].AddKey(CROWN_TIME, CROWN_SCALE);
        crownCurvesScale[1] = new AnimationCurve();
        crownCurvesScale[1].AddKey(0, crown.transform.localScale.y);
        crownCurvesScale[1].AddKey(CROWN_TIME, CROWN_SCALE);

        shadeCurvesPosition = new AnimationCurve[2];
        shadeCurvesPosition[0] = new AnimationCurve();
        shadeCurvesPosition[0].AddKey(0, shade.transform.position.x);
        shadeCurvesPosition[0].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, shade.transform.position.x + SHADOW_OFFSET_X/10f);
        shadeCurvesPosition[0].AddKey(CROWN_TIME * CENTER_TIME_PERCENT, shade.transform.position.x + (back.center.position.x - shade.transform.position.x) * CENTER_X_PERCENT + SHADOW_OFFSET_X * 0.75f);
        shadeCurvesPosition[0].AddKey(CROWN_TIME, back.bot.position.x + SHADOW_OFFSET_X);
        shadeCurvesPosition[1] = new AnimationCurve();
        float tempShadeUp = SCREEN_UP_CROWN_BEGIN;
        shadeCurvesPosition[1].AddKey(0, shade.transform.position.y);
        shadeCurvesPosition[1].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, shade.transform.position.y - tempShadeUp + SHADOW_OFFSET_Y / 10f);
        shadeCurvesPosition[1].AddKey(CROWN_TIME * CENTER_TIME_PERCENT, back.center.position.y - tempShadeUp + SHADOW_OFFSET_Y * 0.75f);
        shadeCurvesPosition[1].AddKey(CROWN_TIME * 1, back.bot.position.y - tempShadeUp + SHADOW_OFFSET_Y);

        shadeCurvesScale = new AnimationCurve[2];
        shadeCurvesScale[0] = new AnimationCurve();
        shadeCurvesScale[0].AddKey(0, shade.transform.localScale.x);
        shadeCurvesScale[0].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, shade.transform.localScale.x * CROWN_UP_SCALE_SHADOW);
        shadeCurvesScale[0].AddKey(CROWN_TIME, shade.transform.localScale.x * CROWN_UP_SCALE_SHADOW * CROWN_SCALE_SHADOW_SCALE * CROWN_SCALE);
        shadeCurvesScale[1] = new AnimationCurve();
        shadeCurvesScale[1].AddKey(0, shade.transform.localScale.y);
        shadeCurvesScale[1].AddKey(CROWN_TIME * UP_CROWN_PERCENT_TIME, shade.transform.localScale.y * CROWN_UP_SCALE_SHADOW);
        shadeCurvesScale[1].AddKey(CROWN_TIME, shade.transform.localScale.y * CROWN_UP_SCALE_SHADOW * CROWN_SCALE_SHADOW_SCALE* CROWN_SCALE);

        alphaShade = new AnimationCurve();
        alphaShade.AddKey(0, shade_Sprite.color.a);
        alphaShade.AddKey(CROWN_TIME, ALPHA_SHADOW_FINAL);

        // Update reads the curves built above, so the flags must be set only after they exist.
        currentTime = 0;
        isAnimated = true;
        isLerp = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isAnimated) {
            currentTime += Time.deltaTime;
            crownPos = new Vector3(crownCurvesPosition[0].Evaluate(currentTime),
                crownCurvesPosition[1].Evaluate(currentTime), transform.position.z);

            // The shadow is placed one unit further along z than this object.
            shadePos = new Vector3(shadeCurvesPosition[0].Evaluate(currentTime),
                shadeCurvesPosition[1].Evaluate(currentTime), transform.position.z + 1);

            crown.transform.localScale = new Vector3(crownCurvesScale[0].Evaluate(currentTime),
                crownCurvesScale[1].Evaluate(currentTime), crown.transform.localScale.z);

            shade.transform.localScale = new Vector3(shadeCurvesScale[0].Evaluate(currentTime),
                shadeCurvesScale[1].Evaluate(currentTime), shade.transform.localScale.z);

            shade_Sprite.color = new Color(shade_Sprite.color.r, shade_Sprite.color.g, shade_Sprite.color.b,
                alphaShade.Evaluate(currentTime));

            // After 2.2 s sampling stops; crownPos keeps the last sampled target for the easing
            // below.
            if (currentTime > CROWN_TIME)
            {
                isAnimated = false;
                currentTime = 0;
            }
        }

        if (isLerp) {
            crown.transform.position = Vector3.Lerp(crown.transform.position,   crownPos, LERP_SPEED * Time.deltaTime);
            shade.transform.position = Vector3.Lerp(shade.transform.position, shadePos, LERP_SPEED * Time.deltaTime);
            // Finishes only once sampling is over and the crown is within about 0.71 units
            // (squared distance 0.5) of its final target.
            if (!isAnimated && (crown.transform.position - crownPos).sqrMagnitude < 0.5f)
            {
                isLerp = false;
                Crown.DisableObject();
            }
        }

    }

    /// <summary>
    /// Puts the crown at its local origin and the shadow at (0, -0.1, 1) with unit scale and an
    /// opaque white color; as a MonoBehaviour, Unity also calls this in the editor when the
    /// component is reset.
    /// </summary>
    public void Reset()
    {
        shade_Sprite.color = Color.white;
        shade.transform.localScale = crown.transform.localScale = Vector3.one;
        crown.transform.localPosition = Vector3.zero;
        shade.transform.localPosition = new Vector3(0, -0.1f, 1);
    }

    void OnEnable()
    {
        // Falls back to the singleton when nothing was assigned in the Inspector.
        if (back == null)
        {
            back = BackgroundGame.Instance;
        }
    }
}
