/*
 * Tracks three gameplay counters (combo, score and crowns), each held as a TemplateUtParameter,
 * and reports market achievements in five tiers as each counter crosses its thresholds. Crowns
 * drive the King tiers, score drives the Champion tiers and combo drives the Master tiers. Awake
 * only registers the singleton, so Init must run before the counters are used: it looks up every
 * parameter, subscribes handlers to the three counters' OnChange, and can zero them. Each handler
 * rereads its counter and walks tiers 1 to 5 in order, stopping at the first threshold not
 * reached, and hands each reached tier to CheckAchievement with that tier's id and boolean
 * parameter.
 */
using UnityEngine;

public class AchievementsController : MimelixMonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awakened instance; other code reaches the controller
    /// through this field.
    /// </summary>
    public static AchievementsController Instance;
    /// <summary>
    /// When true, Init zeros combo, score and crowns right after looking them up; the per-tier
    /// parameters are left as they are.
    /// </summary>
    public bool RestartParametersAchievements;

    #region Parameters

    /// <summary>
    /// Hidden from the Inspector because InitParameters fills it at runtime. Its changes drive the
    /// Master tiers.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterCombo;
    /// <summary>
    /// Filled from GUIWrapper rather than looked up by id; its changes drive the Champion tiers.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterScores;
    /// <summary>
    /// Filled from GUIWrapper like the score; its changes drive the King tiers.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterCrowns;

    /// <summary>
    /// Per-tier parameters that are only read as booleans: CheckAchievement skips a tier whose
    /// parameter already reads true.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterKing1,
                               ParameterKing2,
                               ParameterKing3,
                               ParameterKing4,
                               ParameterKing5;

    [HideInInspector]
    public TemplateUtParameter ParameterMaster1,
                               ParameterMaster2,
                               ParameterMaster3,
                               ParameterMaster4,
                               ParameterMaster5;

    [HideInInspector]
    public TemplateUtParameter ParameterChampion1,
                               ParameterChampion2,
                               ParameterChampion3,
                               ParameterChampion4,
                               ParameterChampion5;

    #endregion

    #region Achievements

    #region URLMarketAchievements

    /// <summary>
    /// Each tier pairs an id passed to Report with a threshold, and every threshold defaults to 10.
    /// The handlers stop at the first threshold not met, so thresholds should rise from level 1 to
    /// 5. With the defaults, a value of 10 passes every gate and checks all five tiers in one call.
    /// If level 2 were set to 30 and level 3 to 20, a value of 25 would stop after level 1 and
    /// level 3 would never be checked until 30.
    /// </summary>
    public string URLMarketAchievementPucksKinglevel1 = "Pucks.King.level.1";
    public int СonditionMarketAchievementPucksKinglevel1 = 10;

    public string URLMarketAchievementPucksKinglevel2 = "Pucks.King.level.2";
    public int СonditionMarketAchievementPucksKinglevel2 = 10;

    public string URLMarketAchievementPucksKinglevel3 = "Pucks.King.level.3";
    public int СonditionMarketAchievementPucksKinglevel3 = 10;

    public string URLMarketAchievementPucksKinglevel4 = "Pucks.King.level.4";
    public int СonditionMarketAchievementPucksKinglevel4 = 10;

    public string URLMarketAchievementPucksKinglevel5 = "Pucks.King.level.5";
    public int СonditionMarketAchievementPucksKinglevel5 = 10;

    public string URLMarketAchievementPucksMasterlevel1 = "Pucks.Master.level.1";
    public int СonditionMarketAchievementPucksMasterlevel1 = 10;

    public string URLMarketAchievementPucksMasterlevel2 = "Pucks.Master.level.2";
    public int СonditionMarketAchievementPucksMasterlevel2 = 10;

    public string URLMarketAchievementPucksMasterlevel3 = "Pucks.Master.level.3";
    public int СonditionMarketAchievementPucksMasterlevel3 = 10;

    public string URLMarketAchievementPucksMasterlevel4 = "Pucks.Master.level.4";
    public int СonditionMarketAchievementPucksMasterlevel4 = 10;

    public string URLMarketAchievementPucksMasterlevel5 = "Pucks.Master.level.5";
    public int СonditionMarketAchievementPucksMasterlevel5 = 10;

    public string URLMarketAchievementPucksChampionlevel1 = "Pucks.Champion.level.1";
    public int СonditionMarketAchievementPucksChampionlevel1 = 10;

    public string URLMarketAchievementPucksChampionlevel2 = "Pucks.Champion.level.2";
    public int СonditionMarketAchievementPucksChampionlevel2 = 10;

    public string URLMarketAchievementPucksChampionlevel3 = "Pucks.Champion.level.3";
    public int СonditionMarketAchievementPucksChampionlevel3 = 10;

    public string URLMarketAchievementPucksChampionlevel4 = "Pucks.Champion.level.4";
    public int СonditionMarketAchievementPucksChampionlevel4 = 10;

    public string URLMarketAchievementPucksChampionlevel5 = "Pucks.Champion.level.5";
    public int СonditionMarketAchievementPucksChampionlevel5 = 10;

    #endregion

    #region URLParameters

    /// <summary>
    /// Ids passed to TemplateRoot.FindTemplate in InitParameters to find the counter and per-tier
    /// parameters.
    /// </summary>
    public string URLParameterCombo = "Parameter.Gameplay.Combo";
    public string URLParameterScores = "Parameter.Gameplay.BestScore";
    public string URLParameterCrowns = "Parameter.Gameplay.Crowns";

    public string URLParameterKing1 = "Parameter.King.level.1";
    public string URLParameterKing2 = "Parameter.King.level.2";
    public string URLParameterKing3 = "Parameter.King.level.3";
    public string URLParameterKing4 = "Parameter.King.level.4";
    public string URLParameterKing5 = "Parameter.King.level.5";

    public string URLParameterMaster1 = "Parameter.Master.level.1";
    public string URLParameterMaster2 = "Parameter.Master.level.2";
    public string URLParameterMaster3 = "Parameter.Master.level.3";
    public string URLParameterMaster4 = "Parameter.Master.level.4";
    public string URLParameterMaster5 = "Parameter.Master.level.5";

    public string URLParameterChampion1 = "Parameter.Champion.level.1";
    public string URLParameterChampion2 = "Parameter.Champion.level.2";
    public string URLParameterChampion3 = "Parameter.Champion.level.3";
    public string URLParameterChampion4 = "Parameter.Champion.level.4";
    public string URLParameterChampion5 = "Parameter.Champion.level.5";

    #endregion

    #endregion

    /// <summary>
    /// Only the singleton is set here. The parameters are looked up in Init, which other code has
    /// to call.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// InitParameters must run first because ResetParameterAchivements writes through the fields it
    /// fills; with the order reversed those fields would still be null.
    /// </summary>
    public void Init()
    {
        InitParameters();
        if (RestartParametersAchievements)
        {
            ResetParameterAchivements();
        }
    }

    /// <summary>
    /// Only the three counters get subscriptions, because the tier parameters are only read. Each
    /// call adds another handler, so calling Init twice would run every handler twice per change.
    /// </summary>
    void InitParameters()
    {
        this.ParameterCombo = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterCombo);
        this.ParameterCombo.OnChange += ChangeParameterCombo;

        // Score and crowns come from GUIWrapper.Instance, so GUIWrapper must already hold them
        // when Init runs.
        this.ParameterScores = GUIWrapper.Instance.ParameterScore;
        this.ParameterScores.OnChange += ChangeParameterScores;

        this.ParameterCrowns = GUIWrapper.Instance.ParameterCrowns;
        this.ParameterCrowns.OnChange += ChangeParameterCrowns;

        #region Init Parameters

        this.ParameterKing1 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterKing1);
        this.ParameterKing2 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterKing2);
        this.ParameterKing3 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterKing3);
        this.ParameterKing4 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterKing4);
        this.ParameterKing5 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterKing5);

        this.ParameterMaster1 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterMaster1);
        this.ParameterMaster2 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterMaster2);
        this.ParameterMaster3 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterMaster3);
        this.ParameterMaster4 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterMaster4);
        this.ParameterMaster5 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterMaster5);

        this.ParameterChampion1 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterChampion1);
        this.ParameterChampion2 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterChampion2);
        this.ParameterChampion3 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterChampion3);
        this.ParameterChampion4 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterChampion4);
        this.ParameterChampion5 = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(this.URLParameterChampion5);

        #endregion
    }

    /// <summary>
    /// The null checks cover an object destroyed before Init ran. The tier parameters were never
    /// subscribed, so there is nothing to remove from them.
    /// </summary>
    public void OnDestroy()
    {
        if (this.ParameterCombo != null)
        {
            this.ParameterCombo.OnChange -= ChangeParameterCombo;
        }
        if (this.ParameterScores != null)
        {
            this.ParameterScores.OnChange -= ChangeParameterScores;
        }
        if (this.ParameterCrowns != null)
        {
            this.ParameterCrowns.OnChange -= ChangeParameterCrowns;
        }
    }
    /// <summary>
    /// Reports progress 100 for the achievement with the given id when the value reaches count and
    /// the tier's parameter is not yet true. A successful report sets that parameter, so a tier is
    /// reported once. The achievements template is looked up on every call, even when nothing is
    /// reported.
    /// </summary>
    void CheckAchievement(int parameter,string URL,int count,TemplateUtParameter param)
    {
        TemplateMarketAchievements achievements = TemplateRoot.Instance.FindTemplate<TemplateMarketAchievements>();
        // The comparison is >=, so a value equal to the threshold qualifies: with count 10, a
        // value of 10 reports and 9 does not.
        if (parameter >= count && param.ValueAsBoolean == false)
        {
            achievements.Report(URL, 100, param);
        }
    }
    /// <summary>
    /// Ignores the event argument and rereads the crowns value. With thresholds 10, 20, 30, 40 and
    /// 50 and crowns at 25, levels 1 and 2 are checked and the method returns before level 3.
    /// </summary>
    void ChangeParameterCrowns(IParameter parameter)
    {
        int cr = this.ParameterCrowns.ValueAsInteger;
        // This gate repeats CheckAchievement's own comparison; its job is to end the walk so
        // higher tiers are not examined.
        if (cr < СonditionMarketAchievementPucksKinglevel1)
            return;
        
        CheckAchievement(cr, URLMarketAchievementPucksKinglevel1, СonditionMarketAchievementPucksKinglevel1, ParameterKing1);
        
        if (cr < СonditionMarketAchievementPucksKinglevel2)
            return;

        CheckAchievement(cr, URLMarketAchievementPucksKinglevel2, СonditionMarketAchievementPucksKinglevel2, ParameterKing2);
        
        if (cr < СonditionMarketAchievementPucksKinglevel3)
            return;

        CheckAchievement(cr, URLMarketAchievementPucksKinglevel3, СonditionMarketAchievementPucksKinglevel3, ParameterKing3);
        
        if (cr < СonditionMarketAchievementPucksKinglevel4)
            return;

        CheckAchievement(cr, URLMarketAchievementPucksKinglevel4, СonditionMarketAchievementPucksKinglevel4, ParameterKing4);
        
        if (cr < СonditionMarketAchievementPucksKinglevel5)
            return;

        CheckAchievement(cr, URLMarketAchievementPucksKinglevel5, СonditionMarketAchievementPucksKinglevel5, ParameterKing5);
    }

    /// <summary>
    /// Follows the same tier walk as the crowns handler, but reads the score and checks the
    /// Champion ids and parameters.
    /// </summary>
    void ChangeParameterScores(IParameter parameter)
    {
        int sc = this.ParameterScores.ValueAsInteger;
        if (sc < СonditionMarketAchievementPucksChampionlevel1)
            return;

        CheckAchievement(sc, URLMarketAchievementPucksChampionlevel1, СonditionMarketAchievementPucksChampionlevel1, ParameterChampion1);
        
        if (sc < СonditionMarketAchievementPucksChampionlevel2)
            return;

        CheckAchievement(sc, URLMarketAchievementPucksChampionlevel2, СonditionMarketAchievementPucksChampionlevel2, ParameterChampion2);
        
        if (sc < СonditionMarketAchievementPucksChampionlevel3)
            return;

        CheckAchievement(sc, URLMarketAchievementPucksChampionlevel3, СonditionMarketAchievementPucksChampionlevel3, ParameterChampion3);
        
        if (sc < СonditionMarketAchievementPucksChampionlevel4)
            return;

        CheckAchievement(sc, URLMarketAchievementPucksChampionlevel4, СonditionMarketAchievementPucksChampionlevel4, ParameterChampion4);
        
        if (sc < СonditionMarketAchievementPucksChampionlevel5)
            return;

        CheckAchievement(sc, URLMarketAchievementPucksChampionlevel5, СonditionMarketAchievementPucksChampionlevel5, ParameterChampion5);
    }

    /// <summary>
    /// Follows the same tier walk as the crowns handler, but reads the combo and checks the Master
    /// ids and parameters.
    /// </summary>
    void ChangeParameterCombo(IParameter parameter)
    {
        int cb = this.ParameterCombo.ValueAsInteger;
        if (cb < СonditionMarketAchievementPucksMasterlevel1)
            return;

        CheckAchievement(cb, URLMarketAchievementPucksMasterlevel1, СonditionMarketAchievementPucksMasterlevel1, ParameterMaster1);
        
        if (cb < СonditionMarketAchievementPucksMasterlevel2)
            return;

        CheckAchievement(cb, URLMarketAchievementPucksMasterlevel2, СonditionMarketAchievementPucksMasterlevel2, ParameterMaster2);
        
        if (cb < СonditionMarketAchievementPucksMasterlevel3)
            return;

        CheckAchievement(cb, URLMarketAchievementPucksMasterlevel3, СonditionMarketAchievementPucksMasterlevel3, ParameterMaster3);
        
        if (cb < СonditionMarketAchievementPucksMasterlevel4)
            return;

        CheckAchievement(cb, URLMarketAchievementPucksMasterlevel4, СonditionMarketAchievementPucksMasterlevel4, ParameterMaster4);
        
        if (cb < СonditionMarketAchievementPucksMasterlevel5)
            return;

        CheckAchievement(cb, URLMarketAchievementPucksMasterlevel5, СonditionMarketAchievementPucksMasterlevel5, ParameterMaster5);
    }

    /// <summary>
    /// Replaces the combo with the argument, unlike the score and crown methods, which add one.
    /// </summary>
    public void SetParameterCombo(int scores)
    {
        this.ParameterCombo.Value = scores;
    }

    /// <summary>
    /// Adds one per call, so going from 0 to a threshold of 10 takes ten calls.
    /// </summary>
    public void UpParameterScores()
    {
        this.ParameterScores.Value = this.ParameterScores.ValueAsInteger + 1;
    }

    public void UpParameterCrowns()
    {
        this.ParameterCrowns.Value = this.ParameterCrowns.ValueAsInteger + 1;
    }

    /// <summary>
    /// Zeros only the three counters. The tier parameters keep their values, so tiers already
    /// marked true stay skipped.
    /// </summary>
    public void ResetParameterAchivements()
    {
        this.ParameterCombo.Value = 0;
        this.ParameterScores.Value = 0;
        this.ParameterCrowns.Value = 0;
    }
}
