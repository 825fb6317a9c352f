/*
 * Sends gameplay analytics through a TemplateInAnalytics found in TemplateRoot and keeps in
 * PlayerPrefs a record of which one-time events were already sent. Init must run before any
 * handler, because it resolves the templates, reloads the milestone arrays saved as strings
 * through Lib, and attaches handlers to score, crown, session and ad notifications. Each milestone
 * handler compares a counter with every unsent entry of its array, logs that entry's event, flags
 * it as taken and rewrites the whole array so the event is not sent again after a restart. The
 * other public methods are called from outside to log single values, purchase outcomes that are
 * sent only once, undo timing and session-length buckets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnaliticsController : MimelixMonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys under which the two ad milestone arrays are saved.
	/// </summary>
	private const string ADS_DATA_KEY = "ADS.Data";
	private const string ADS_DATA_KEY_UNDO = "ADS.Undo.Data";
	
	/// <summary>
	/// Template paths passed to FindTemplate in InitTemplates to resolve the session parameters and
	/// notifiers.
	/// </summary>
	public string URLParameterGameSession = "Parameter.GamePlay.GameSession";
	public string URLParameterGamePlaySession = "Parameter.GamePlay.GamePlaySession";
	public string URLNotifireShareResultEvent = "ShareResultEvent";
	public string URLNotifierAds = "ShowAd";
	public string URLAdsShown = "Parameter.Ads.Shown";

	/// <summary>
	/// PlayerPrefs keys for the saved share flag and for the score, game-session and
	/// gameplay-session milestone arrays.
	/// </summary>
	private const string KEY_SHARING_INFO = "KeySharing";
	private const string KEY_TO_SCORE_EVENT = "ScoreEvent";
	private const string KEY_TO_GAME_EVENT = "GameEvent";
	private const string KEY_TO_GAMEPLAY_EVENT = "GamePlayEvent";

	/// <summary>
	/// PlayerPrefs keys for the four purchase-outcome flags, each of which lets its event be logged
	/// only once.
	/// </summary>
	private const string KEY_BOUGHT_CANCEL = "KEY_BOUGHT_CANCEL";
	private const string KEY_BOUGHT_NO_INTERNET = "KEY_BOUGHT_NO_INTERNET";
	private const string KEY_BOUGHT_SUCCESS = "KEY_BOUGHT_SUCCESS";
	private const string KEY_BOUGHT_NO_RESPONCE = "KEY_BOUGHT_NO_RESPONCE";

	[Header("MultiEvent")]
	public string CrownEventName = "CrownsTake";
	public string ComboEventName = "CombosTake";
	public string MaxCombEventName = "MaxComboTake";

	private const string EVENT_TIME = "GameTime";
	/// <summary>
	/// Session-length thresholds in seconds. SendTimeOfSession logs one event for each threshold
	/// the session exceeds.
	/// </summary>
	public float[] TimeInSecondsInRound = new float[]{ 60, 120, 300, 600, 900, 1500, 2400, 3600 };

	public PhantomPuxAnalyzerController PhantomPuxAnalyzer;

	public CrownAnalyzerController CrownAnalyzer;

	public UndoTimeDelayAnalyzer UndoTimeAnalyzer;
	
	public static AnaliticsController Instance;
	
	/// <summary>
	/// Milestone tables set in the inspector. Init replaces each one with its saved copy when a
	/// copy exists, so entries taken in earlier runs stay taken.
	/// </summary>
	public PlayerScoreData[] ScoreEvent;
	public GameSessionData[] GameSessionEvent;
	public GamePlaySessionData[] GamePlaySessionEvent;
	public AdsData[] AdsDataEvent;
	public AdsUndoData[] AdsUndoDataEvent;

	/// <summary>
	/// Counters for the current run. Loosing clears them when the level generator raises OnLoose.
	/// </summary>
	public int CrownsInGamePlaySession = 0;
	public int CombosInGamePlaySession = 0;
	public int MaxComboInGamePlaySession = 0;

	/// <summary>
	/// Cached values of the stored session counters, read in InitTemplates. PlaySession increments
	/// gamePlaySession and Init uses gameSession as its base.
	/// </summary>
	private int gameSession = 0;
	private int gamePlaySession = 0;

	[HideInInspector]
	public TemplateUtParameter GamePlaySession;
	[HideInInspector]
	public TemplateUtParameter GameSession;
	[HideInInspector]
	public TemplateUtParameter AdsShown;
	[HideInInspector]
	public TemplateUtParameter AdsUndoShown;
	[HideInInspector]
	public TemplateUtNotifier ShareResultEvent;
	[HideInInspector]
	public TemplateUtNotifier AdsNotifier;
	[HideInInspector]
	public TemplateInAnalytics AnaliticsTemplate;
	
	/// <summary>
	/// Last serialized form of each milestone array, rewritten every time one of its entries is
	/// taken.
	/// </summary>
	private string saveStringScore = null;
	private string saveStringGameSession = null;
	private string saveStringGamePlaySession = null;
	private string saveStringAds = null;
	private string saveStringAdsUndo = null;

	private bool IsPlayerShare = false;
	private string playerShareSave = null;

	private string PurchaseSuccessEventName;
	private string PurchaseSuccessName = "PurchaseSuccess";

	private string PurchaseCancelEventName;
	private string PurchaseCancelName = "PurchaseCancel";

	private string PurchaseNoInternetEventName;
	private string PurchaseNoInternetName = "PurchaseNoInternet";

	private string PurchaseNoResponceEventName;
	private string PurchaseNoResponceName = "PurchaseNoResponce";

	/// <summary>
	/// In-memory copies of the purchase flags, reloaded from PlayerPrefs on every call before they
	/// are checked.
	/// </summary>
	private bool boughtCancel = false;
	private bool boughtNoInternet = false;
	private bool boughtSuccess = false;
	private bool boughtNoResponce = false;

	/// <summary>
	/// Appended to each purchase base name to form the logged event name, so "PurchaseCancel"
	/// becomes "PurchaseCancelTest".
	/// </summary>
	private string PlusTextForPurchase = "Test";

	/// <summary>
	/// Time.time recorded by ResetTimeForLastUndo. Zero means no reset has happened yet in this
	/// run.
	/// </summary>
	private float timeFromLastUndoToCloseUndo = 0;

	/// <summary>
	/// Raises the stored counter by one, then checks the gameplay thresholds against the new value.
	/// </summary>
	public void PlaySession()
	{
		GamePlaySession.Value = ++gamePlaySession;
		OnChangeGamePlaySessionData();
	}
	
	/// <summary>
	/// The order matters: templates are resolved first, because the subscriptions and the final
	/// assignment below use GameSession. The saved arrays are loaded before any handler is
	/// attached, so the first notification already sees the restored IsTaken flags.
	/// </summary>
	public void Init ()
	{
		InitTemplates();

		// An empty string from PlayerPrefs means nothing was saved, and the inspector array is
		// kept. The same check applies to each key below.
		saveStringScore = PlayerPrefs.GetString(KEY_TO_SCORE_EVENT);
		if (saveStringScore != null && saveStringScore != string.Empty)
		{
			ScoreEvent = Lib.DeserializeString<PlayerScoreData[]>(saveStringScore);
		}
		
		saveStringGameSession = PlayerPrefs.GetString(KEY_TO_GAME_EVENT);
		if (saveStringGameSession != null && saveStringGameSession != string.Empty)
		{
			GameSessionEvent = Lib.DeserializeString<GameSessionData[]>(saveStringGameSession);
		}
		
		saveStringGamePlaySession = PlayerPrefs.GetString(KEY_TO_GAMEPLAY_EVENT);
		if (saveStringGamePlaySession != null && saveStringGamePlaySession != string.Empty)
		{
			GamePlaySessionEvent = Lib.DeserializeString<GamePlaySessionData[]>(saveStringGamePlaySession);
		}

		saveStringAds = PlayerPrefs.GetString(ADS_DATA_KEY);
		if (saveStringAds != null && saveStringAds != string.Empty)
		{
			AdsDataEvent = Lib.DeserializeString<AdsData[]>(saveStringAds);
		}

		saveStringAdsUndo = PlayerPrefs.GetString(ADS_DATA_KEY_UNDO);
		if (saveStringAdsUndo != null && saveStringAdsUndo != string.Empty)
		{
			AdsUndoDataEvent = Lib.DeserializeString<AdsUndoData[]>(saveStringAdsUndo);
		}

		// Handlers are attached only after the arrays are in place, so a notification can never
		// test flags that have not been restored yet.
		GUIWrapper.Instance.ParameterScore.OnChange += OnChangeScore;
		GameSession.OnChange += OnChangeGameSession;
		LevelGenerator.Instance.OnLoose += Loosing;

		GUIWrapper.Instance.ParameterCrowns.OnChange += CrownEventTake;

		// Sets the session count to one more than the stored value, for example from 4 to 5. This
		// happens after OnChangeGameSession is attached.
		GameSession.Value = gameSession + 1;
	}

	/// <summary>
	/// Logs the success event at most once across runs. The saved flag is read first; if it is
	/// already true the call returns. Otherwise the call logs "PurchaseSuccessTest" with a count of
	/// 1 and saves the flag as true. The other three purchase methods follow the same pattern, each
	/// with its own key.
	/// </summary>
	public void EventOfBoughtSuccess()
	{
		string loadString = PlayerPrefs.GetString(KEY_BOUGHT_SUCCESS);
		
		if (loadString != null && loadString != string.Empty)
		{
			boughtSuccess = Lib.DeserializeString<bool>(loadString);
		}
		
		if (boughtSuccess)
		{
			return;
		}

		PurchaseSuccessEventName = PurchaseSuccessName + PlusTextForPurchase;
		AnaliticsTemplate.LogEvent(PurchaseSuccessEventName, new Dictionary<string, object>() { { PurchaseSuccessName, 1 } });

		boughtSuccess = true;

		PlayerPrefs.SetString(KEY_BOUGHT_SUCCESS, Lib.SerializeToString(boughtSuccess));
	}

	public void EventOfBoughtFailed()
	{
		string loadString = PlayerPrefs.GetString(KEY_BOUGHT_CANCEL);
		
		if (loadString != null && loadString != string.Empty)
		{
			boughtCancel = Lib.DeserializeString<bool>(loadString);
		}
		
		if (boughtCancel)
		{
			return;
		}

		PurchaseCancelEventName = PurchaseCancelName + PlusTextForPurchase;
		AnaliticsTemplate.LogEvent(PurchaseCancelEventName, new Dictionary<string, object>() { { PurchaseCancelName, 1 } });
		
		boughtCancel = true;

		PlayerPrefs.SetString(KEY_BOUGHT_CANCEL, Lib.SerializeToString(boughtCancel));
	}

	public void EventOfBoughtDoesNotResponse()
	{
		string loadString = PlayerPrefs.GetString(KEY_BOUGHT_NO_RESPONCE);
		
		if (loadString != null && loadString != string.Empty)
		{
			boughtNoResponce = Lib.DeserializeString<bool>(loadString);
		}
		
		if (boughtNoResponce)
		{
			return;
		}

		PurchaseNoResponceEventName = PurchaseNoResponceName + PlusTextForPurchase;
		AnaliticsTemplate.LogEvent(PurchaseNoResponceEventName, new Dictionary<string, object>() { { PurchaseNoResponceName, 1 } });

		boughtNoResponce = true;

		PlayerPrefs.SetString(KEY_BOUGHT_NO_RESPONCE, Lib.SerializeToString(boughtNoResponce));
	}

	public void EventOfBoughtNoInternetConnection()
	{
		string loadString = PlayerPrefs.GetString(KEY_BOUGHT_NO_INTERNET);
		
		if (loadString != null && loadString != string.Empty)
		{
			boughtNoInternet = Lib.DeserializeString<bool>(loadString);
		}
		
		if (boughtNoInternet)
		{
			return;
		}

		PurchaseNoInternetEventName = PurchaseNoInternetName + PlusTextForPurchase;
		AnaliticsTemplate.LogEvent(PurchaseNoInternetEventName, new Dictionary<string, object>() { { PurchaseNoInternetName, 1 } });

		boughtNoInternet = true;

		PlayerPrefs.SetString(KEY_BOUGHT_NO_INTERNET, Lib.SerializeToString(boughtNoInternet));
	}

	/// <summary>
	/// Reports the analyzer's blocked percentage and then resets its counters, so each report
	/// covers only the period since the previous call.
	/// </summary>
	public void EventPercentOfBlockedPhantomPux()
	{
		AnaliticsTemplate.LogEvent("percent of blocked phamtom pux", PhantomPuxAnalyzer.GetPercentOfBlockedPux());
		PhantomPuxAnalyzer.ResetCounters ();
	}

	public void SetCurrentScoreInCurrentGameSession(int param)
	{
		AnaliticsTemplate.LogEvent("Current Score In Session", param);
	}

	/// <summary>
	/// A zero count is not logged, but the counter is reset in either case, so the next game starts
	/// from zero.
	/// </summary>
	public void SetCurrentCrownCount()
	{
		if (CrownAnalyzer.CountOfCrownsInCurrentGame > 0)
		{
			AnaliticsTemplate.LogEvent("Count of crowns wone in current game", CrownAnalyzer.CountOfCrownsInCurrentGame);
		}
		CrownAnalyzer.ResetCounter ();
	}

	public void SendUndoTimeDelay(string eventName, int param)
	{
		AnaliticsTemplate.LogEvent(eventName, param);
	}

	public void EventUserNoLogginedGoToLeaderBoard()
	{
		AnaliticsTemplate.LogEvent("Unregistered user try to open leaderboard ");
	}

	public void ComboEventTake()
	{

	}

	public void MaxComboEventTake()
	{
		AnaliticsTemplate.LogEvent(MaxCombEventName, new Dictionary<string, object>() { { "MaxCombo", MaxComboInGamePlaySession } });
	}

	public void SendCountOfSeesionPerDay(int count)
	{
		AnaliticsTemplate.LogEvent("Count Of Session Per Day", count);
	}

	public void SendUserPlayMoreThanTwoSessionPerDay()
	{
		AnaliticsTemplate.LogEvent("User play more than two session per day");
	}

	public void ResetTimeForLastUndo()
	{
		timeFromLastUndoToCloseUndo = Time.time;
	}

	/// <summary>
	/// Returns without logging until ResetTimeForLastUndo has set a start time. The start time is
	/// not cleared afterwards, so a later call measures from the same reset.
	/// </summary>
	public void SetCloseUndoTime()
	{
		if (timeFromLastUndoToCloseUndo <= 0)
		{
			return;
		}

		// The elapsed time in seconds is truncated to an int: a reset at 12.4 followed by a close
		// at 15.9 gives 3.5, which is logged as 3.
		float delayForCloseUndoScreen = Time.time - timeFromLastUndoToCloseUndo;
		AnaliticsTemplate.LogEvent("Time between using undo and closing undo screen", (int)delayForCloseUndoScreen);
	}

	/// <summary>
	/// Logs once for every threshold that the time strictly exceeds, not just the highest one. With
	/// the default table, 400 seconds logs 60, 120 and 300, while exactly 60 logs nothing.
	/// </summary>
	public void SendTimeOfSession(float time)
	{
		for (int i = 0; i < TimeInSecondsInRound.Length; i++) 
		{
			if (time > TimeInSecondsInRound[i])
			{
				AnaliticsTemplate.LogEvent(EVENT_TIME, new Dictionary<string, object>() { { "key", TimeInSecondsInRound[i] } });
			}
		}
	}

	/// <summary>
	/// Count of game play session before first player's share event
	/// </summary>
	/// <param name="par">Par.</param>
	private void CountOfGamePlaySessionBeforeShare(IParameter par)
	{
		playerShareSave = PlayerPrefs.GetString(KEY_SHARING_INFO);
		if (playerShareSave != null && playerShareSave != string.Empty)
		{
			IsPlayerShare = Lib.DeserializeString<bool>(playerShareSave);
		}

		if (!IsPlayerShare)
		{
			AnaliticsTemplate.LogEvent("SessionBeforePlayerShare", new Dictionary<string, object>() { { "count", GamePlaySession.ValueAsInteger } });
			IsPlayerShare = true;
			PlayerPrefs.SetString(KEY_SHARING_INFO, Lib.SerializeToString(IsPlayerShare));
		}
	}

	/// <summary>
	/// When player got some new score
	/// </summary>
	/// <param name="par">Par.</param>
	private void OnChangeScore(IParameter par)
	{
		if (ScoreEvent == null || ScoreEvent.Length <= 0)
		{
			return;
		}
		
		int score = GUIWrapper.Instance.ParameterScore.ValueAsInteger;
		
		for (int index = 0; index < ScoreEvent.Length; index++) 
		{
			if (ScoreEvent[index].Score < score && !ScoreEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(ScoreEvent[index].EventName);
				ScoreEvent[index].IsTaken = true;
				// The whole array is saved again after each fired entry, so several entries passed
				// by one score change cause several writes.
				saveStringScore = Lib.SerializeToString(ScoreEvent);
				PlayerPrefs.SetString(KEY_TO_SCORE_EVENT, saveStringScore);
			}
		}
	}

	/// <summary>
	/// When player play new session
	/// </summary>
	/// <param name="par">Par.</param>
	private void OnChangeGameSession(IParameter par)
	{
		if (GameSessionEvent == null || GameSessionEvent.Length <= 0)
		{
			return;
		}
		
		int sessions = GameSession.ValueAsInteger;
		
		for (int index = 0; index < GameSessionEvent.Length; index++) 
		{
			if (GameSessionEvent[index].CountOfSession < sessions && !GameSessionEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(GameSessionEvent[index].EventName);
				GameSessionEvent[index].IsTaken = true;
				saveStringGameSession = Lib.SerializeToString(GameSessionEvent);
				PlayerPrefs.SetString(KEY_TO_GAME_EVENT, saveStringGameSession);
			}
		}
	}

	/// <summary>
	/// When player play new session
	/// </summary>
	/// <param name="par">Par.</param>
	private void OnChangeGamePlaySessionData(IParameter par)
	{
		if (GamePlaySessionEvent == null || GamePlaySessionEvent.Length <= 0)
		{
			return;
		}
		
		int sessions = GamePlaySession.ValueAsInteger;
		
		for (int index = 0; index < GamePlaySessionEvent.Length; index++) 
		{
			if (GamePlaySessionEvent[index].CountOfSession < sessions && !GamePlaySessionEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(GamePlaySessionEvent[index].EventName);
				GamePlaySessionEvent[index].IsTaken = true;
				saveStringGamePlaySession = Lib.SerializeToString(GamePlaySessionEvent);
				PlayerPrefs.SetString(KEY_TO_GAMEPLAY_EVENT, saveStringGamePlaySession);
			}
		}
	}

		/// <summary>
		/// When player play new session
		/// </summary>
	private void OnChangeGamePlaySessionData()
	{
		if (GamePlaySessionEvent == null || GamePlaySessionEvent.Length <= 0)
		{
			return;
		}
		
		int sessions = GamePlaySession.ValueAsInteger;
		
		for (int index = 0; index < GamePlaySessionEvent.Length; index++) 
		{
			if (GamePlaySessionEvent[index].CountOfSession < sessions && !GamePlaySessionEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(GamePlaySessionEvent[index].EventName);
				GamePlaySessionEvent[index].IsTaken = true;
				saveStringGamePlaySession = Lib.SerializeToString(GamePlaySessionEvent);
				PlayerPrefs.SetString(KEY_TO_GAMEPLAY_EVENT, saveStringGamePlaySession);
			}
		}
	}
	
	/// <summary>
	/// Attached to LevelGenerator.OnLoose in Init, so the per-run counters return to zero after
	/// each loss.
	/// </summary>
	private void Loosing()
	{
		CombosInGamePlaySession = 0;
		CrownsInGamePlaySession = 0;
		MaxComboInGamePlaySession = 0;
	}

	/// <summary>
	/// Crowns events.
	/// </summary>
	/// <param name="par">Par.</param>
	private void CrownEventTake(IParameter par)
	{
		AnaliticsTemplate.LogEvent(CrownEventName, new Dictionary<string, object>() { { "Crown", CrownsInGamePlaySession } });
	}

	/// <summary>
	/// Resolves the templates by path and caches the stored session counters. It also attaches the
	/// share and ad handlers, which must therefore be in place before those notifiers fire. The
	/// analytics template is found by type alone.
	/// </summary>
	private void InitTemplates()
	{
		GameSession = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameSession);
		gameSession = GameSession.ValueAsInteger;
		GamePlaySession = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGamePlaySession);
		gamePlaySession = GamePlaySession.ValueAsInteger;
		AdsShown = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLAdsShown);
		ShareResultEvent = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireShareResultEvent);
		ShareResultEvent.OnNotify += CountOfGamePlaySessionBeforeShare;
		AnaliticsTemplate = TemplateRoot.Instance.FindTemplate<TemplateInAnalytics>();
		
		AdsNotifier = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifierAds);
		AdsNotifier.OnNotify += OnAdNotify;

	}

	/// <summary>
	/// Event of ad's showing.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	private void OnAdNotify(IParameter parameter)
	{
		if (AdsDataEvent == null || AdsDataEvent.Length <= 0)
		{
			return;
		}

		int adsShown = AdsShown.ValueAsInteger;

		for (int index = 0; index < AdsDataEvent.Length; index++) 
		{
			if (AdsDataEvent[index].AdsShown < adsShown && !AdsDataEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(AdsDataEvent[index].EventName);
				AdsDataEvent[index].IsTaken = true;
				saveStringAds = Lib.SerializeToString(AdsDataEvent);
				PlayerPrefs.SetString(ADS_DATA_KEY, saveStringAds);
			}
		}
	}

	/// <summary>
	/// Unlike the other milestone handlers, this one takes the count as an argument and also fires
	/// when the count equals the threshold. A param of 3 fires an entry with AdsUndoShown 3.
	/// </summary>
	public void OnAdUndoNotify(int param)
	{
		if (AdsUndoDataEvent == null || AdsUndoDataEvent.Length <= 0)
		{
			return;
		}
		
		for (int index = 0; index < AdsUndoDataEvent.Length; index++) 
		{
			if (AdsUndoDataEvent[index].AdsUndoShown <= param && !AdsUndoDataEvent[index].IsTaken)
			{
				AnaliticsTemplate.LogEvent(AdsUndoDataEvent[index].EventName);
				AdsUndoDataEvent[index].IsTaken = true;
				saveStringAdsUndo = Lib.SerializeToString(AdsUndoDataEvent);
				PlayerPrefs.SetString(ADS_DATA_KEY_UNDO, saveStringAdsUndo);
			}
		}
	}
	
	/// <summary>
	/// The most recently awakened instance becomes the static Instance.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// The null checks cover an object destroyed before Init has resolved the templates.
	/// </summary>
	void OnDestroy()
	{
		if (GameSession != null)
		{
			GameSession.OnChange -= OnChangeGameSession;
		}
		if (GamePlaySession != null)
		{
			GamePlaySession.OnChange -= OnChangeGamePlaySessionData;
		}
	}
}

/// <summary>
/// Milestone entry: a threshold, a flag set once its event is logged, and the event name. It is
/// serializable so that arrays of it can be stored as strings. The other four data classes have the
/// same shape, each with a different counter.
/// </summary>
[System.Serializable]
public class PlayerScoreData
{
	public int Score;
	public bool IsTaken = false;
	public string EventName;
}

[System.Serializable]
public class GameSessionData
{
	public int CountOfSession;
	public bool IsTaken = false;
	public string EventName;
}

[System.Serializable]
public class GamePlaySessionData
{
	public int CountOfSession;
	public bool IsTaken = false;
	public string EventName;
}

[System.Serializable]
public class AdsData
{
	public int AdsShown;
	public bool IsTaken = false;
	public string EventName;
}

[System.Serializable]
public class AdsUndoData
{
	public int AdsUndoShown;
	public bool IsTaken = false;
	public string EventName;
}
