/*
 * Connects a Unity component to named templates held by TemplateRoot.Instance and routes their
 * events to the game's singleton controllers. Awake publishes the object as the static Instance. A
 * later call to Init looks up notifiers, parameters, commands, music and the scores leaderboard by
 * string key and stores them in public fields that other code can read through Instance. When a
 * notifier fires, its private handler here usually ignores the argument it gets and forwards to
 * one controller, such as GUIController, AnaliticsController or TutorialController. A few handlers
 * change parameters themselves, most notably the watch-ads counters for undo, nudge and shuffle,
 * which are set to 4 on restart and lowered by one per ad, and whose undo counter is reported to
 * analytics on change.
 */
using UnityEngine;

public class GUIWrapper: MimelixMonoBehaviour
{
	//URL
	private const string URLMusicGameplayOne = "Music.Gameplay.One";
	private const string URLMusicGameplayTwo = "Music.Gameplay.Two";

	/// <summary>
	/// Notifier keys, resolved in InitNotifiers, where most of them are paired with one handler of
	/// this class and that pairing is undone in OnDestroy.
	/// </summary>
	private const string URLNotifireTutorialButtonLeft = "Tutorial.ButtonLeft";
	private const string URLNotifireTutorialButtonRight = "Tutorial.ButtonRight";
	private const string URLNotifirePerkMultiply = "Gameplay.Perk.Multiply";
	private const string URLNotifirePerkDestroyer = "Gameplay.Perk.Destroyer";
	private const string URLNotifirePerkBounce = "Gameplay.Perk.Bounce";
	private const string URLNotifireBuyOffADS = "BuyOffADS";
	private const string URLNotifirePauseOff = "PauseOff";
	private const string URLNotifirePauseOn = "PauseOn";

	/// <summary>
	/// One key per game mode; each notifier built from these calls GUIController.PlayMode with its
	/// own GameMode value, so adding a mode means adding a key, a field, a subscription, a handler
	/// and an unsubscription.
	/// </summary>
	private const string URLNotifirePlayNormalMode = "PlayNormalMode";
	private const string URLNotifirePlayTimerMode = "PlayTimerMode";
	private const string URLNotifirePlayBlitzMode = "PlayBlitzMode";
	private const string URLNotifirePlayLimitMoveMode = "PlayLimitMoveMode";
	private const string URLNotifirePlayTimeGeneratingMode = "PlayTimeGeneratingMode";

	/// <summary>
	/// SaveCloudAndroid is the one notifier handled by an anonymous delegate rather than a named
	/// method; Restart, Reset and Save drive the game lifecycle through LevelGenerator,
	/// GUIController and Initializator.
	/// </summary>
	private const string URLNotifireSaveCloudAndroid = "SaveCloudAndroid";
	private const string URLNotifireGameplayRestart = "Gameplay.Restart";
	private const string URLNotifireGameplayReset = "Gameplay.Reset";
	private const string URLNotifireGameplaySave = "Gameplay.Save";
	private const string URLNotifireGameplayPlayRandomMusic = "Gameplay.PlayRandomMusic";
	private const string URLNotifireGameplayHideTutorial = "Gameplay.HideTutorial";
    /// <summary>
    /// This key feeds NotifireBarTutorialShowed, whose handler SetFinishBarTutorial sets
    /// ParameterShowBarTutorial to true, so firing this notifier records the bar tutorial as shown.
    /// </summary>
    private const string URLNotifireBarTutorial = "BarTutorialHide";
	private const string URLNotifireGameplayButtonPlay = "Gameplay.PlayButton";
	private const string URLNotifireGameplayPauseHome = "Gameplay.Pause.Home";
	private const string URLNotifireGameplayLooseSecondChance = "Gameplay.Loose.SecondChance";
	/// <summary>
	/// The ShareButtonUndo notifier writes the KEY_IS_PUX_CAN_MOVING PlayerPrefs flag and reports
	/// sharing to GUIController.
	/// </summary>
	private const string URLNotifireShareButtonUndo = "ShareButtonUndo";
	private const string URLNotifireActivateShareButtonUndo = "ActivateShareButtonUndo";

	/// <summary>
	/// ADSButtonUndo lowers one of the three watch-ads counters by one, chosen by GUIController's
	/// reward type, while ActivateADSButtonUndo refills all three counters to 4.
	/// </summary>
	private const string URLNotifireADSButtonUndo = "ADSButtonUndo";
	private const string URLNotifireActivateADSButtonUndo = "ActivateADSButtonUndo";

	/// <summary>
	/// Undo button keys; ads, buy, buy-without-response and share each get their own forwarding
	/// handler in InitNotifiers.
	/// </summary>
	private const string URLNotifireButtonAdsUndo = "ButtonAdsUndo";
	private const string URLNotifireButtonBuyUndo = "ButtonBuyUndo";
	private const string URLNotifireButtonBuyUndoNotResponse = "ButtonBuyUndoNotResponse";
	private const string URLNotifireButtonShareUndo = "ButtonShareUndo";
	private const string URLNotifireOnButtonAdsDisable = "OnButtonAdsDisable";

	private const string URLNotifireBuyUndoProduct = "BuyProductUndoSoomla";
	/// <summary>
	/// Feeds NotifireLoadWindowHide, whose handler hides GUIController's load window only when that
	/// window controller is present.
	/// </summary>
	private const string URLNotifireLoadWindowHide = "LoadDialogIsStartToHide";
	private const string URLNotifireResetLoadTimeForAdsWindow = "ResetLoadTimeForAdsWindow";

	/// <summary>
	/// SetLocalyDataIntoCloud calls a static method on SaveInApp42Template; ClosingLoadCloudEvent
	/// forwards to GUIController.ClosingLoadCloud.
	/// </summary>
	private const string URLNotifireSetLocalyDataIntoCloud = "SetLocalyDataIntoCloud";
	private const string URLNotifireClosingLoadCloudEvent = "ClosingLoadCloudEvent";

	private const string URLNotifireLeaderboardShow = "LeaderboardShow";
	private const string URLNotifireCallUpdate = "CallUpdate";

	/// <summary>
	/// Feedback keys; their handlers forward to SubmitingFeedbackController, except
	/// SetSuccessFeedback, which goes to GUIController instead.
	/// </summary>
	private const string URLNotifireSetSuccessFeedback = "SetSuccessFeedback";
	private const string URLNotifireSetFeedbackButtonActive = "SetFeedbackButtonActive";
	private const string URLNotifireSendFeedback = "SendFeedback";
	private const string URLNotifireSendFeedbackRateUs = "SendFeedbackRateUs";
	private const string URLNotifireCheckStateFeedbackButton = "CheckStateFeedbackButton";
	/// <summary>
	/// Shake and SetShake both shake the board at once, while Shuffle shuffles at once and
	/// SetShuffle only sets the ads template's button type to Shuffle.
	/// </summary>
	private const string URLNotifireShake = "Shake";
	private const string URLNotifireShuffle = "Shuffle";
	private const string URLNotifireSetShake = "SetShake";
	private const string URLNotifireSetShuffle = "SetShuffle";
	private const string URLNotifireCleanScoresForWeek = "CleanScoresForWeek";
	private const string URLNotifireHideBorderAndShadow = "HideBorderAndShadow";

    /// <summary>
    /// Parameter keys, resolved in InitParameters into TemplateUtParameter fields of matching
    /// names.
    /// </summary>
    private const string URLParameterPrototypeCoins = "Parameter.Prototype.Coins";
	private const string URLParameterDebug = "Parameter.Debug";
	private const string URLParameterOffADS = "Parameter.BuyOffADS";
	private const string URLParameterScore = "Parameter.Gameplay.Score";
	private const string URLParameterBestScoreForDisplaying = "Parameter.Gameplay.BestScoreForDisplaying";
	private const string URLParameterBestScore = "Parameter.Gameplay.BestScore";
	private const string URLParameterBestScoreTimerMode = "Parameter.Gameplay.BestScoreTimerMode";
	private const string URLParameterBestScoreBlitzMode = "Parameter.Gameplay.BestScoreBlitzMode";
	private const string URLParameterBestScoreLimitMoveMode = "Parameter.Gameplay.BestScoreLimitMoveMode";
	private const string URLParameterBestScoreTimeGeneratingMode = "Parameter.Gameplay.BestScoreTimeGeneratingMode";
	private const string URLParameterPraise = "Parameter.Gameplay.ComboFeedback";

	/// <summary>
	/// Besides its lookup, this string doubles as a PlayerPrefs key:
	/// SetFinishForFirstGameInFirstUpdate deletes the PlayerPrefs entry with exactly this name.
	/// </summary>
	private const string URLParameterSavePucks = "Parameter.Gameplay.SavePucks";
	private const string URLParameterSavePucksTimerMode = "Parameter.Gameplay.SavePucksTimerMode";
	private const string URLParameterSavePucksBlitzMode = "Parameter.Gameplay.SavePucksBlitzMode";
	private const string URLParameterSavePucksLimitMoveMode = "Parameter.Gameplay.SavePucksLimitMoveMode";
	private const string URLParameterSavePucksTimeGeneratingMode= "Parameter.Gameplay.SavePucksTimeGeneratingMode";

	private const string URLParameterLoosingSaveNormalMode = "Parameter.Gameplay.LoosingSaveNormalMode";
	private const string URLParameterLoosingSaveTimerMode = "Parameter.Gameplay.LoosingSaveTimerMode";
	private const string URLParameterLoosingSaveLimitMode = "Parameter.Gameplay.LoosingSaveLimitMode";
	private const string URLParameterCountOfChance = "Parameter.Gameplay.CountOfChance";
	private const string URLParameterTimerInTimerMode = "Parameter.Gameplay.TimerInTimerMode";
	private const string URLParameterTimerInBlitzMode = "Parameter.Gameplay.TimerInBlitzMode";
	private const string URLParameterCountInLimitMoveMode = "Parameter.Gameplay.MovesInLimitMode";
	private const string URLParameterSaveScore = "Parameter.Gameplay.SaveScore";
	private const string URLParameterSaveScoreTimerMode = "Parameter.Gameplay.SaveScoreTimerMode";
	private const string URLParameterSaveScoreBlitzMode = "Parameter.Gameplay.SaveScoreBlitzMode";
	private const string URLParameterSaveScoreLimitMoveMode = "Parameter.Gameplay.SaveScoreLimitMoveMode";
	private const string URLParameterSaveScoreTimeGeneratingMode = "Parameter.Gameplay.SaveScoreTimeGeneratingMode";

	private const string URLParameterPucksLeft = "Parameter.Gameplay.PucksLeft";
	private const string URLParameterPucksTotal = "Parameter.Gameplay.PucksTotal";
	private const string URLParameterCrowns = "Parameter.Gameplay.Crowns";

	private const string URLParameterSecondGame = "Parameter.SecondGame";

    private const string URLParameterFirstGameInFirstUpdate = "Parameter.Gameplay.FirstGameInFirstUpdate";
    private const string URLParameterFirstGameInSecondUpdate = "Parameter.Gameplay.FirstGameInSecondUpdate";
    private const string URLParameterShowBarTutorial = "Parameter.Gameplay.ShowBarTutorial";
	private const string URLParameterSystemVolumeSound = "Parameter.System.Volume.Sound";

	/// <summary>
	/// Share flags and watch-ads counters for undo, nudge and shuffle; GameplayRestart sets every
	/// flag here to false and every counter to 4, and ButtonADSForUndoEnable refills the three
	/// counters.
	/// </summary>
	private const string URLParameterGameplayShareForUndo = "Parameter.Gameplay.ShareTodayForUndo";
	private const string URLParameterGameplayShareForNudge = "Parameter.Gameplay.ShareTodayForNudge";
	private const string URLParameterGameplayShareForShuffle = "Parameter.Gameplay.ShareTodayForShuffle";
	private const string URLParameterGameplayWatchAdsForUndo = "Parameter.Gameplay.WatchAdsForUndo";
	private const string URLParameterGameplayWatchAdsForNudge = "Parameter.Gameplay.WatchAdsForNudge";
	private const string URLParameterGameplayWatchAdsForShuffle = "Parameter.Gameplay.WatchAdsForShuffle";

	/// <summary>
	/// Looked up in InitParameters and exposed as fields; no handler in this class reads or writes
	/// them.
	/// </summary>
	private const string URLParameterFeedbackButtonState = "Parameter.FeedbackButton.State";
	private const string URLParameterUpdatePath = "Parameter.Update.Path";
	private const string URLParameterLoosePhrase = "Parameter.Loose.Phrase";
	private const string URLParameterLooseSessionPerDay = "Parameter.Loose.SessionDayCount";
	private const string URLParameterCurrentDay = "Parameter.CurrentDay";

	private const string URLParameterTotalCombos = "Parameter.Total.Combos";
	private const string URLParameterTotalMerge = "Parameter.Total.Merge";

	private const string URLParameterWeeklyBest = "Parameter.WeeklyBest";
	private const string URLParameterWeeklyPeriod = "Parameter.WeeklyPeriod";

	private const string URLParameterBestGameCrowns = "Parameter.BestGameCrowns";
	private const string URLParameterBestGameCrownsForSession = "Parameter.BestGameCrownsForSession";
	private const string URLParameterBestGameCombos = "Parameter.BestGameCombos";
	private const string URLParameterBestGameCombosForSession = "Parameter.BestGameCombosForSession";
	private const string URLParameterBestGameMerge = "Parameter.BestGameMerge";
	private const string URLParameterBestGameMergeForSession = "Parameter.BestGameMergeForSession";

	/// <summary>
	/// Command keys, resolved in InitCommand; this class stores the commands but does not execute
	/// any of them.
	/// </summary>
	private const string URLCommandDialogUndoHide = "Command.Dialog.Undo.Hide";
	private const string URLCommandDialogHide = "Command.Dialog.Hide";
	private const string URLCommandMenuScoresLooseShow = "Command.Menu.Scores.Loose.Show";
	private const string URLCommandMenuLooseShow = "Command.Menu.Loose.Show";
	private const string URLCommandMenuHudPanelCrownShow = "Command.Menu.Hud.PanelCrown.Show";
	private const string URLCommandMenuHudPanelCrownHide = "Command.Menu.Hud.PanelCrown.Hide";
	private const string URLCommandMenuHudPanelCrownChangeValue = "Command.Menu.Hud.PanelCrown.ChangeValue";
	private const string URLCommandMenuHudPanelPraiseHide = "Command.Panel.Praise.Hide";
	private const string URLCommandMenuHudPanelPraiseShow = "Command.Panel.Praise.Show";
	private const string URLCommandShowFirstTutorial = "Command.Dialog.FirstTutorial.Show";
	private const string URLCommandShowBarTutorial = "Command.Dialog.BarTutorial.Show";
	private const string URLCommandMenuHudShow = "Command.Menu.Hud.Show";
	private const string URLCommandMenuMainHide = "Command.Menu.Main.Hide";
	private const string URLCommandDialogShareShow = "Command.Dialog.ShareResultForUndo.Show";
	private const string URLCommandDialogLoadHide = "Command.Dialog.Load.Hide";
	private const string URLCommandDialogLoadPurchaseHide = "Command.Dialog.LoadPurchase.Hide";
	private const string URLCommandDialogLoadShow = "Command.Dialog.Load.Show";
	private const string URLCommandDialogLoadCloudHide = "Command.Dialog.LoadCloud.Hide";
	private const string URLCommandDialogLoadCloudShow = "Command.Dialog.LoadCloud.Show";

	/// <summary>
	/// Several of these key strings use the spelling Feesback while others use Feedback; each
	/// lookup matches only the exact text written here.
	/// </summary>
	private const string URLCommandDialogFeedbackShow = "Command.Dialog.Feedback.Show";
	private const string URLCommandDialogFeedbackRateUsSuccess = "Command.Dialog.FeesbackRateUs.Success";
	private const string URLCommandDialogFeedbackSuccess = "Command.Dialog.Feesback.Success";
	private const string URLCommandDialogFeedbackError = "Command.Dialog.Feesback.Error";
	private const string URLCommandDialogFeedbackEmpty = "Command.Dialog.Feedback.Empty";
	private const string URLCommandDialogFeedbackRateUsEmpty = "Command.Dialog.FeedbackRateUs.Empty";
	private const string URLCommandDialogFeedbackRateUsError = "Command.Dialog.FeesbackRateUs.Error";
	private const string URLCommandDialogFeedbackRateUsNoInternet = "Command.Dialog.FeesbackRateUs.NoInternet";
	private const string URLCommandDialogFeedbackNoInternet = "Command.Dialog.Feesback.NoInternet";
	private const string URLCommandDialogUpdateShow = "Command.Dialog.Update.Show";



	/// <summary>
	/// Button and market command keys; the ads, buy and share commands are looked up alongside the
	/// leaderboard and undo-close commands.
	/// </summary>
	private const string URLCommandButtonBuy = "Command.Button.Buy";
	private const string URLCommandButtonShare = "Command.Button.Share";
	private const string URLCommandButtonAds = "Command.Button.Advertisement";
	private const string URLCommandAdvertisementUserSeeThreeAds = "Command.Advertisement.UserSeeTrheeAds";
	private const string URLCommandMarketLeaderboardShow = "Command.Market.Leaderboard.Show";
	private const string URLCommandCloseUndo = "Command.Undo.Close";
	private const string URLCommandCheckCleanForWeek = "Command.CheckCleanForWeek";

	private const string URLLeaderboardCrowns = "leaderboardCrowns";
	/// <summary>
	/// Key of the scores leaderboard template, fetched as the last step of Init.
	/// </summary>
	private const string URLLeaderboardScores = "leaderboardScores";

	//Instance
	public static GUIWrapper Instance;

	/// <summary>
	/// HideInInspector keeps these public fields out of the Unity inspector, so they are filled
	/// only by the Init methods, never from scene data; this one holds the scores leaderboard
	/// template.
	/// </summary>
	[HideInInspector]
	public TemplateMarketLeaderboard LeaderboardScores;
	//MUSIC
	[HideInInspector]
	public TemplateUtMusic MusicGameplayOne;
	/// <summary>
	/// Both gameplay music templates are looked up by InitMusic; random music playback in this
	/// class goes through MusicController rather than these fields.
	/// </summary>
	[HideInInspector]
	public TemplateUtMusic MusicGameplayTwo;
	//NOTIFIERS
	[HideInInspector]
	public TemplateUtNotifier BuyProductUndoSoomla;
	/// <summary>
	/// Notifier fields from here down are fetched in InitNotifiers; nearly all of them get one
	/// handler from this class, added with += right after the lookup.
	/// </summary>
	[HideInInspector]
	public TemplateUtNotifier NotifireTutorialButtonLeft;
	[HideInInspector]
	public TemplateUtNotifier NotifireTutorialButtonRight;
    /// <summary>
    /// Fetched with the BarTutorialHide key; when it fires, SetFinishBarTutorial sets
    /// ParameterShowBarTutorial to true.
    /// </summary>
    [HideInInspector]
    public TemplateUtNotifier NotifireBarTutorialShowed;
	[HideInInspector]
	public TemplateUtNotifier NotifirePerkDestroyer;
	[HideInInspector]
	public TemplateUtNotifier NotifirePerkBounce;
	[HideInInspector]
	public TemplateUtNotifier NotifirePerkMultiply;
	[HideInInspector]
	public TemplateUtNotifier NotifireBuyOffADS;
	[HideInInspector]
	public TemplateUtNotifier NotifirePauseOff;
	[HideInInspector]
	public TemplateUtNotifier NotifirePauseOn;
	[HideInInspector]
	public TemplateUtNotifier NotifireNormalMode;
	[HideInInspector]
	public TemplateUtNotifier NotifireTimerMode;
	[HideInInspector]
	public TemplateUtNotifier NotifireBlitzMode;
	[HideInInspector]
	public TemplateUtNotifier NotifireLimitMoveMode;
	[HideInInspector]
	public TemplateUtNotifier NotifireTimeGeneratingMode;
	[HideInInspector]
	public TemplateUtNotifier NotifireSaveCloudAndroid;
	// The anonymous SaveCloudAndroid handler, kept so that OnDestroy can detach it.
	private OnNotifyEvent mSaveCloudAndroid;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayRestart;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayReset;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplaySave;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayPlayRandomMusic;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayHideTutorial;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayButtonPlay;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayPauseHome;
	[HideInInspector]
	public TemplateUtNotifier NotifireGameplayLooseSecondChance;
	[HideInInspector]
	public TemplateUtNotifier NotifireButtonAdsUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireOnButtonAdsDisable;
	[HideInInspector]
	public TemplateUtNotifier NotifireButtonBuyUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireButtonBuyUndoNotResponse;
	[HideInInspector]
	public TemplateUtNotifier NotifireButtonShareUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireLoadWindowHide;
	[HideInInspector]
	public TemplateUtNotifier NotifireResetLoadTimeForAdsWindow;
	[HideInInspector]
	public TemplateUtNotifier NotifireShareButtonUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireActivateShareButtonUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireADSButtonUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireActivateADSButtonUndo;
	[HideInInspector]
	public TemplateUtNotifier NotifireSetLocalyDataIntoCloud;
	[HideInInspector]
	public TemplateUtNotifier NotifireClosingLoadCloudEvent;
	[HideInInspector]
	public TemplateUtNotifier NotifireLeaderboardShow;
	[HideInInspector]
	public TemplateUtNotifier NotifireCallUpdate;

	[HideInInspector]
	public TemplateUtNotifier NotifireSendFeedback;
	[HideInInspector]
	public TemplateUtNotifier NotifireSendFeedbackRateUs;
	[HideInInspector]
	public TemplateUtNotifier NotifireSetSuccessFeedback;
	[HideInInspector]
	public TemplateUtNotifier NotifireSetFeedbackButtonActive;
	[HideInInspector]
	public TemplateUtNotifier NotifireCheckStateFeedbackButton;
	[HideInInspector]
	public TemplateUtNotifier NotifireShake;
	[HideInInspector]
	public TemplateUtNotifier NotifireShuffle;
	[HideInInspector]
	public TemplateUtNotifier NotifireSetShake;
	[HideInInspector]
	public TemplateUtNotifier NotifireSetShuffle;
	[HideInInspector]
	public TemplateUtNotifier NotifireCleanScoresForWeek;
	[HideInInspector]
	public TemplateUtNotifier NotifireHideBorderAndShadow;
	//PARAMETERS
	[HideInInspector]
	public TemplateUtParameter ParameterOffADS;
	/// <summary>
	/// Parameter fields are fetched in InitParameters; three of them also get OnChange handlers:
	/// ParameterBestScore saves cloud storage, ParameterSystemVolumeSound feeds AudioController and
	/// ParameterGameplayWatchAdsForUndo is reported to analytics.
	/// </summary>
	[HideInInspector]
	public TemplateUtParameter ParameterDebug;
    [HideInInspector]
    public TemplateUtParameter ParameterPrototypeCoins;
	[HideInInspector]
	public TemplateUtParameter ParameterScore;
	[HideInInspector]
	public TemplateUtParameter ParameterPraise;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScoreForDisplaying;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScore;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScoreTimerMode;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScoreBlitzMode;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScoreLimitMoveMode;
	[HideInInspector]
	public TemplateUtParameter ParameterBestScoreTimeGeneratingMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSavePucks;
	[HideInInspector]
	public TemplateUtParameter ParameterSavePucksTimerMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSavePucksBlitzMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSavePucksLimitMoveMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSavePucksTimeGeneratingMode;
	[HideInInspector]
	public TemplateUtParameter ParameterLoosingSaveNormalMode;
	[HideInInspector]
	public TemplateUtParameter ParameterLoosingSaveTimerMode;
	[HideInInspector]
	public TemplateUtParameter ParameterLoosingSaveLimitMode;
	[HideInInspector]
	public TemplateUtParameter ParameterCountOfChance;
	[HideInInspector]
	public TemplateUtParameter ParameterTimerInTimerMode;
	/// <summary>
	/// Bound with the URLParameterTimerInBlitzMode key even though the field name drops the word
	/// In.
	/// </summary>
	[HideInInspector]
	public TemplateUtParameter ParameterTimerBlitzMode;
	[HideInInspector]
	public TemplateUtParameter ParameterCountInLimitMoveMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSaveScore;
	[HideInInspector]
	public TemplateUtParameter ParameterSaveScoreTimerMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSaveScoreBlitzMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSaveScoreLimitMoveMode;
	[HideInInspector]
	public TemplateUtParameter ParameterSaveScoreTimeGeneratingMode;
	[HideInInspector]
	public TemplateUtParameter ParameterPucksLeft;
	/// <summary>
	/// Init overwrites this with 12 every time it runs, whatever value the parameter held before.
	/// </summary>
	[HideInInspector]
	public TemplateUtParameter ParameterPucksTotal;
	[HideInInspector]
	public TemplateUtParameter ParameterCrowns;

	[HideInInspector]
	public TemplateUtParameter ParameterSecondGame;
    /// <summary>
    /// Read as a boolean during InitParameters; when true, the saved pucks PlayerPrefs entry is
    /// deleted and this flag is set back to false.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterFirstGameInFirstUpdate;
    [HideInInspector]
    public TemplateUtParameter ParameterFirstGameInSecondUpdate;
    /// <summary>
    /// Set to true by SetFinishBarTutorial when the bar tutorial notifier fires; nothing in this
    /// class sets it back to false.
    /// </summary>
    [HideInInspector]
    public TemplateUtParameter ParameterShowBarTutorial;
	[HideInInspector]
	public TemplateUtParameter ParameterSystemVolumeSound;

	[HideInInspector]
	public TemplateUtParameter ParameterGameplayShareForUndo;
	[HideInInspector]
	public TemplateUtParameter ParameterGameplayShareForNudge;
	[HideInInspector]
	public TemplateUtParameter ParameterGameplayShareForShuffle;
	/// <summary>
	/// Integer count of ad views left for undo: GameplayRestart and ButtonADSForUndoEnable set it
	/// to 4, ButtonADSForUndoDisable lowers it by one, and its OnChange handler
	/// CheckUndoForAnalytics turns the count into an analytics code.
	/// </summary>
	[HideInInspector]
	public TemplateUtParameter ParameterGameplayWatchAdsForUndo;
	[HideInInspector]
	public TemplateUtParameter ParameterGameplayWatchAdsForNudge;
	[HideInInspector]
	public TemplateUtParameter ParameterGameplayWatchAdsForShuffle;

	[HideInInspector]
	public TemplateUtParameter ParameterFeedbackButtonState;
	[HideInInspector]
	public TemplateUtParameter ParameterUpdatePath;   
	[HideInInspector]
	public TemplateUtParameter ParameterLoosePhrase;
	[HideInInspector]
	public TemplateUtParameter ParameterLooseSessionPerDay;
	[HideInInspector]
	public TemplateUtParameter ParameterCurrentDay;

	[HideInInspector]
	public TemplateUtParameter ParameterTotalMerge;
	[HideInInspector]
	public TemplateUtParameter ParameterTotalCombos; 

	[HideInInspector]
	public TemplateUtParameter ParameterWeeklyBest;
	[HideInInspector]
	public TemplateUtParameter ParameterWeeklyPeriod; 

	[HideInInspector]
	public TemplateUtParameter ParameterBestGameCrowns;
	[HideInInspector]
	public TemplateUtParameter ParameterBestGameCrownsForSession;
	[HideInInspector]
	public TemplateUtParameter ParameterBestGameCombos;
	[HideInInspector]
	public TemplateUtParameter ParameterBestGameCombosForSession;
	[HideInInspector]
	public TemplateUtParameter ParameterBestGameMerge;
	[HideInInspector]
	public TemplateUtParameter ParameterBestGameMergeForSession;

	//COMMANDS
	[HideInInspector]
	public TemplateUtCommand CommandDialogUndoHide;
	/// <summary>
	/// Command fields are only looked up, in InitCommand, and kept for other code that reaches them
	/// through Instance.
	/// </summary>
	[HideInInspector]
	public TemplateUtCommand CommandDialogHide;
	[HideInInspector]
	public TemplateUtCommand CommandMenuMainHide;
	[HideInInspector]
	public TemplateUtCommand CommandMenuHudShow;
	[HideInInspector]
	public TemplateUtCommand CommandMenuScoresLooseShow;
	[HideInInspector]
	public TemplateUtCommand CommandMenuLooseShow;
	[HideInInspector]
	public TemplateUtCommand CommandMenuHudPanelCrownShow;
	[HideInInspector]
	public TemplateUtCommand CommandMenuHudPanelCrownHide;
	[HideInInspector]
	public TemplateUtCommand CommandPanelPraiseShow;
	[HideInInspector]
	public TemplateUtCommand CommandPanelPraiseHide;
	[HideInInspector]
	public TemplateUtCommand CommandMenuHudPanelCrownChangeValue;
	[HideInInspector]
	public TemplateUtCommand CommandShowFirstTutorial;
	[HideInInspector]
	public TemplateUtCommand CommandShowBarTutorial;
	[HideInInspector]
	public TemplateUtCommand CommandDialogShareShow;
	[HideInInspector]
	public TemplateUtCommand CommandDialogLoadHide;
	[HideInInspector]
	public TemplateUtCommand CommandDialogLoadPurchaseHide;
	[HideInInspector]
	public TemplateUtCommand CommandDialogLoadShow;
	[HideInInspector]
	public TemplateUtCommand CommandDialogLoadCloudShow;
	[HideInInspector]
	public TemplateUtCommand CommandDialogLoadCloudHide;

	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackShow; 
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackSuccess;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackRateUsSuccess;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackError;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackEmpty;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackRateUsEmpty;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackRateUsError;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackNoInternet;
	[HideInInspector]
	public TemplateUtCommand CommandDialogFeedbackRateUsNoInternet;
	[HideInInspector]
	public TemplateUtCommand CommandDialogUpdateShow;

	[HideInInspector]
	public TemplateUtCommand CommandButtonBuy;
	[HideInInspector]
	public TemplateUtCommand CommandButtonAds;
	[HideInInspector]
	public TemplateUtCommand CommandAdvertisementUserSeeThreeAds;

	[HideInInspector]
	public TemplateUtCommand CommandButtonShare;
	[HideInInspector]
	public TemplateUtCommand CommandMarketLeaderboardShow;
	[HideInInspector]
	public TemplateUtCommand CommandCloseUndo;
	[HideInInspector]
	public TemplateUtCommand CommandCheckCleanForWeek;

	/// <summary>
	/// TemplateRoot.Instance must already exist, because every lookup goes through it. Notifiers
	/// are bound before parameters are fetched, so a notification raised while Init is still
	/// running would reach handlers whose parameter fields are null. Each call adds every handler
	/// again, so calling Init twice on the same object makes each notification run its handler
	/// twice, and OnDestroy removes only one copy.
	/// </summary>
	public void Init()
	{	
		InitNotifiers();
		InitParameters();
		InitCommand();
		InitMusic();
		LeaderboardScores = TemplateRoot.Instance.FindTemplate<TemplateMarketLeaderboard>(URLLeaderboardScores);
	}

	/// <summary>
	/// Unity calls Awake before Start, so other components can reach this object through
	/// GUIWrapper.Instance early, though its fields stay null until Init runs; a second
	/// GUIWrapper's Awake replaces the reference.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Looks up the two gameplay music templates by key and stores them; nothing else is done with
	/// them here.
	/// </summary>
	private void InitMusic()
	{
		MusicGameplayOne = TemplateRoot.Instance.FindTemplate<TemplateUtMusic>(URLMusicGameplayOne);
		MusicGameplayTwo = TemplateRoot.Instance.FindTemplate<TemplateUtMusic>(URLMusicGameplayTwo);
	}

	/// <summary>
	/// Mostly plain lookups, with three exceptions: a one-time PlayerPrefs deletion driven by the
	/// first-update flag, a fixed total for pucks, and OnChange subscriptions on the best score,
	/// the sound volume and the undo ad counter.
	/// </summary>
	private void InitParameters()
	{   
        ParameterFirstGameInFirstUpdate = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterFirstGameInFirstUpdate);
        // The flag is checked as soon as it is fetched, so the saved pucks PlayerPrefs entry is
        // deleted before ParameterSavePucks is looked up further down; the helper then sets the
        // flag to false, so later runs skip this branch.
        if(ParameterFirstGameInFirstUpdate.ValueAsBoolean)
        {
            SetFinishForFirstGameInFirstUpdate();
        }
        ParameterFirstGameInSecondUpdate = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterFirstGameInSecondUpdate);
        ParameterShowBarTutorial = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterShowBarTutorial);
		ParameterDebug = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterDebug);
        ParameterPrototypeCoins = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterPrototypeCoins);
		ParameterOffADS = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterOffADS);
		ParameterScore = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterScore);
		ParameterBestScoreForDisplaying = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScoreForDisplaying);
		ParameterBestScore = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScore);
		// Any change to the best score saves the cloud storage template through SaveScoreInCloud;
		// the subscription is removed in OnDestroy.
		ParameterBestScore.OnChange += SaveScoreInCloud;
		ParameterBestScoreTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScoreTimerMode);
		ParameterBestScoreBlitzMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScoreBlitzMode);
		ParameterBestScoreLimitMoveMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScoreLimitMoveMode);
		ParameterBestScoreTimeGeneratingMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestScoreTimeGeneratingMode);
		ParameterPraise = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterPraise);
		ParameterSavePucksTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSavePucksTimerMode);
		ParameterSavePucksBlitzMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSavePucksBlitzMode);
		ParameterSavePucksLimitMoveMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSavePucksLimitMoveMode);
		ParameterSavePucks = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSavePucks);
		ParameterSavePucksTimeGeneratingMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSavePucksTimeGeneratingMode);
		ParameterLoosingSaveNormalMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterLoosingSaveNormalMode);
		ParameterLoosingSaveTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterLoosingSaveTimerMode);
		ParameterLoosingSaveLimitMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterLoosingSaveLimitMode);
		ParameterCountOfChance = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterCountOfChance);
		ParameterTimerInTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterTimerInTimerMode);
		ParameterTimerBlitzMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterTimerInBlitzMode);
		ParameterCountInLimitMoveMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterCountInLimitMoveMode);
		ParameterSaveScore = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSaveScore);
		ParameterSaveScoreTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSaveScoreTimerMode);
		ParameterSaveScoreBlitzMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSaveScoreBlitzMode);
		ParameterSaveScoreLimitMoveMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSaveScoreLimitMoveMode);
		ParameterSaveScoreTimeGeneratingMode = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSaveScoreTimeGeneratingMode);
		ParameterPucksLeft = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterPucksLeft);
		ParameterPucksTotal = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterPucksTotal);
		ParameterCrowns = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterCrowns);
		// Fixed total set on every Init, replacing any value the parameter had stored; it needs
		// ParameterPucksTotal to have been found just above.
		ParameterPucksTotal.Value = 12;

		ParameterSecondGame = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSecondGame);
		ParameterSystemVolumeSound = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterSystemVolumeSound);
		// Volume changes are handed to AudioController through ParameterVolumeSoundChanged, which
		// reads this field rather than its argument.
		ParameterSystemVolumeSound.OnChange += ParameterVolumeSoundChanged;

		ParameterLoosePhrase = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterLoosePhrase);
		ParameterLooseSessionPerDay = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterLooseSessionPerDay);
		ParameterCurrentDay = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterCurrentDay);

		ParameterGameplayShareForUndo = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayShareForUndo);
		ParameterGameplayShareForNudge = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayShareForNudge);
		ParameterGameplayShareForShuffle = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayShareForShuffle);
		ParameterGameplayWatchAdsForUndo = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayWatchAdsForUndo);
		// Each change to the undo ad counter goes through CheckUndoForAnalytics, which maps the
		// new count to one of three analytics codes.
		ParameterGameplayWatchAdsForUndo.OnChange += CheckUndoForAnalytics;
		ParameterGameplayWatchAdsForNudge = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayWatchAdsForNudge);
		ParameterGameplayWatchAdsForShuffle = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterGameplayWatchAdsForShuffle);

		ParameterFeedbackButtonState = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterFeedbackButtonState);
		ParameterUpdatePath = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterUpdatePath);
		ParameterTotalMerge = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterTotalMerge);
		ParameterTotalCombos = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterTotalCombos);
		ParameterWeeklyBest = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterWeeklyBest);
		ParameterWeeklyPeriod = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterWeeklyPeriod);

		ParameterBestGameCrowns = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameCrowns);
		ParameterBestGameCrownsForSession = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameCrownsForSession);
		ParameterBestGameCombos = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameCombos);
		ParameterBestGameCombosForSession = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameCombosForSession);
		ParameterBestGameMerge = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameMerge);
		ParameterBestGameMergeForSession = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(URLParameterBestGameMergeForSession);
	}

	/// <summary>
	/// Resolves every command template by its key; unlike notifiers and parameters, no handler is
	/// attached, so OnDestroy has nothing to undo for these.
	/// </summary>
	private void InitCommand()
	{
		CommandDialogUndoHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogUndoHide);
		CommandDialogHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogHide);
		CommandMenuScoresLooseShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuScoresLooseShow);
		CommandMenuLooseShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuLooseShow);
		CommandMenuHudPanelCrownShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudPanelCrownShow);
		CommandMenuHudPanelCrownHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudPanelCrownHide);
		// The two praise panel fields are bound with the URLCommandMenuHudPanelPraise keys, whose
		// strings begin with Command.Panel.Praise.
		CommandPanelPraiseShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudPanelPraiseShow);
		CommandPanelPraiseHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudPanelPraiseHide);
		CommandMenuHudPanelCrownChangeValue = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudPanelCrownChangeValue);
		CommandShowFirstTutorial = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandShowFirstTutorial);
		CommandShowBarTutorial = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandShowBarTutorial);
		CommandMenuHudShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuHudShow);
		CommandMenuMainHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMenuMainHide);
		CommandDialogShareShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogShareShow);
		CommandDialogLoadHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogLoadHide);
		CommandDialogLoadPurchaseHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogLoadPurchaseHide);
		CommandDialogLoadShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogLoadShow);
		CommandDialogLoadCloudShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogLoadCloudShow);
		CommandDialogLoadCloudHide = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogLoadCloudHide);

		CommandDialogFeedbackShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackShow); 
		CommandDialogFeedbackRateUsSuccess = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackRateUsSuccess);
		CommandDialogFeedbackSuccess = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackSuccess);
		CommandDialogFeedbackError = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackError);
		CommandDialogFeedbackEmpty = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackEmpty);
		CommandDialogFeedbackRateUsEmpty = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackRateUsEmpty);
		CommandDialogFeedbackRateUsError = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackRateUsError);
		CommandDialogFeedbackNoInternet = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackNoInternet);
		CommandDialogFeedbackRateUsNoInternet = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogFeedbackRateUsNoInternet);
		CommandDialogUpdateShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandDialogUpdateShow);


		CommandButtonAds = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandButtonAds);
		CommandAdvertisementUserSeeThreeAds = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandAdvertisementUserSeeThreeAds);
		CommandButtonBuy = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandButtonBuy);
		CommandButtonShare = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandButtonShare);
		CommandMarketLeaderboardShow = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandMarketLeaderboardShow);
		CommandCloseUndo = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandCloseUndo);
		CommandCheckCleanForWeek = TemplateRoot.Instance.FindTemplate<TemplateUtCommand>(URLCommandCheckCleanForWeek);
	}

	/// <summary>
	/// Binds each notifier to the handler that forwards its event. Every subscription added here
	/// has a matching removal in OnDestroy, so adding or renaming a pair here needs the same change
	/// there, or the old handler stays attached to a template that outlives this object.
	/// </summary>
	private void InitNotifiers()
	{   
		NotifireTutorialButtonLeft = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireTutorialButtonLeft);
		NotifireTutorialButtonLeft.OnNotify += ButtonLeftTutorial;

		NotifireTutorialButtonRight = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireTutorialButtonRight);
		NotifireTutorialButtonRight.OnNotify += ButtonRightTutorial;

		NotifirePerkBounce = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePerkBounce);
		NotifirePerkBounce.OnNotify += PerkBounce;

		NotifirePerkDestroyer = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePerkDestroyer);
		NotifirePerkDestroyer.OnNotify += PerkDestroyer;

		NotifirePerkMultiply = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePerkMultiply);
		NotifirePerkMultiply.OnNotify += PerkMultiply;

		NotifireBuyOffADS = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireBuyOffADS);
		NotifireBuyOffADS.OnNotify += BuyOffADS;

		NotifirePauseOff = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePauseOff);
		NotifirePauseOff.OnNotify += PauseOff;

		NotifirePauseOn = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePauseOn);
		NotifirePauseOn.OnNotify += PauseOn;

		NotifireNormalMode = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePlayNormalMode);
		NotifireNormalMode.OnNotify += PlayNormalMode;

		NotifireTimerMode = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePlayTimerMode);
		NotifireTimerMode.OnNotify += PlayTimerMode;

		NotifireBlitzMode = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePlayBlitzMode);
		NotifireBlitzMode.OnNotify += PlayBlitzMode;

		NotifireLimitMoveMode = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePlayLimitMoveMode);
		NotifireLimitMoveMode.OnNotify += PlayLimitMoveMode;

		NotifireTimeGeneratingMode = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifirePlayTimeGeneratingMode);
		NotifireTimeGeneratingMode.OnNotify += PlayTimeGeneratingMode;

		NotifireSaveCloudAndroid = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSaveCloudAndroid);
		// Assignment and subscription happen in one expression, so the stored delegate is exactly
		// the one attached. When the notifier fires, it records the undo close time for analytics
		// and then writes the user data, the same SetUserData call that GameplaySave makes.
		NotifireSaveCloudAndroid.OnNotify += mSaveCloudAndroid = delegate(IParameter parameter) {

			AnaliticsController.Instance.SetCloseUndoTime();
			Initializator.Instance.SetUserData();
		};

		NotifireGameplayRestart = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayRestart);
		NotifireGameplayRestart.OnNotify += GameplayRestart;

		NotifireGameplayReset = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayReset);
		NotifireGameplayReset.OnNotify += GameplayReset;

		NotifireGameplaySave = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplaySave);
		NotifireGameplaySave.OnNotify += GameplaySave;

		NotifireGameplayPlayRandomMusic = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayPlayRandomMusic);
		NotifireGameplayPlayRandomMusic.OnNotify += PlayRandomMusic;

		NotifireGameplayHideTutorial = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayHideTutorial);
		NotifireGameplayHideTutorial.OnNotify += HideTutorial;

		NotifireGameplayButtonPlay = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayButtonPlay);
		NotifireGameplayButtonPlay.OnNotify += ButtonPlay;

		NotifireGameplayPauseHome = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayPauseHome);
		NotifireGameplayPauseHome.OnNotify += ButtonPauseHome;

		NotifireGameplayLooseSecondChance = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireGameplayLooseSecondChance);
		NotifireGameplayLooseSecondChance.OnNotify += PlaySecondChance;

		NotifireShareButtonUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireShareButtonUndo);
		NotifireShareButtonUndo.OnNotify += ButtonShareForUndoDisable;

		NotifireActivateShareButtonUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireActivateShareButtonUndo);
		NotifireActivateShareButtonUndo.OnNotify += ButtonShareForUndoEnable;

		NotifireActivateADSButtonUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireActivateADSButtonUndo);
		NotifireActivateADSButtonUndo.OnNotify += ButtonADSForUndoEnable;

		NotifireADSButtonUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireADSButtonUndo);
		NotifireADSButtonUndo.OnNotify += ButtonADSForUndoDisable;

        NotifireBarTutorialShowed = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireBarTutorial);
        NotifireBarTutorialShowed.OnNotify += SetFinishBarTutorial;

		NotifireButtonAdsUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireButtonAdsUndo);
		NotifireButtonAdsUndo.OnNotify += ButtonAdsUndo;

		NotifireOnButtonAdsDisable = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireOnButtonAdsDisable);

		NotifireButtonShareUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireButtonShareUndo);
		NotifireButtonShareUndo.OnNotify += ButtonShareUndo;

		NotifireButtonBuyUndo = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireButtonBuyUndo);
		NotifireButtonBuyUndo.OnNotify += ButtonBuyUndo;

		NotifireButtonBuyUndoNotResponse = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireButtonBuyUndoNotResponse);
		NotifireButtonBuyUndoNotResponse.OnNotify += ButtonBuyUndoNotResponse;

		NotifireLoadWindowHide = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireLoadWindowHide);
		NotifireLoadWindowHide.OnNotify += LoadWindowHide;

		NotifireResetLoadTimeForAdsWindow = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireResetLoadTimeForAdsWindow);
		NotifireResetLoadTimeForAdsWindow.OnNotify += ResetLoadTimeForAdsWindow;

		NotifireSetLocalyDataIntoCloud = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSetLocalyDataIntoCloud);
		NotifireSetLocalyDataIntoCloud.OnNotify += SetLocalyDataIntoCloud;

		NotifireClosingLoadCloudEvent = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireClosingLoadCloudEvent);
		NotifireClosingLoadCloudEvent.OnNotify += ClosingLoadCloudEvent;

		NotifireLeaderboardShow = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireLeaderboardShow);
		NotifireLeaderboardShow.OnNotify += LeaderboardShow;

		NotifireCallUpdate = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireCallUpdate);
		NotifireCallUpdate.OnNotify += CallUpdate;

		NotifireSendFeedbackRateUs = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSendFeedbackRateUs);
		NotifireSendFeedbackRateUs.OnNotify += SendFeedbackRateUs;

		NotifireSendFeedback = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSendFeedback);
		NotifireSendFeedback.OnNotify += SendFeedback;

		NotifireSetSuccessFeedback = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSetSuccessFeedback);
		NotifireSetSuccessFeedback.OnNotify += SetSuccessFeedback;

		NotifireSetFeedbackButtonActive = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSetFeedbackButtonActive);
		NotifireSetFeedbackButtonActive.OnNotify += SetFeedbackButtonActive;

		NotifireCheckStateFeedbackButton = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireCheckStateFeedbackButton);
		NotifireCheckStateFeedbackButton.OnNotify += CheckStateFeedbackButton;

		NotifireShake = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireShake);
		NotifireShake.OnNotify += Shake;

		NotifireShuffle = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireShuffle);
		NotifireShuffle.OnNotify += Shuffle;

		NotifireSetShake = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSetShake);
		NotifireSetShake.OnNotify += SetShake;

		NotifireSetShuffle = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireSetShuffle);
		NotifireSetShuffle.OnNotify += SetShuffle;

		NotifireCleanScoresForWeek = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireCleanScoresForWeek);
		NotifireCleanScoresForWeek.OnNotify += CleanScoresForWeek;

		NotifireHideBorderAndShadow = TemplateRoot.Instance.FindTemplate<TemplateUtNotifier>(URLNotifireHideBorderAndShadow);
		NotifireHideBorderAndShadow.OnNotify += HideBorderAndShadow;
	}

	/// <summary>
	/// Unsubscribes every handler that Init attached from the notifiers and parameters that outlive
	/// this object, so their events stop calling into a destroyed component and a later Init does
	/// not add a second copy. Each field is checked for null because OnDestroy can run even if Init
	/// never ran or a lookup came back empty.
	/// </summary>
	void OnDestroy()
	{
		if (NotifirePauseOff != null)
		{
			NotifirePauseOff.OnNotify -= PauseOff;
		}
		
		if (NotifirePauseOn != null)
		{
			NotifirePauseOn.OnNotify -= PauseOn;
		}
		if (NotifireGameplayRestart != null)
		{
			NotifireGameplayRestart.OnNotify -= GameplayRestart;
		}
		if (NotifireGameplayReset != null)
		{
			NotifireGameplayReset.OnNotify -= GameplayReset;
		}
		if (NotifireGameplaySave != null)
		{
			NotifireGameplaySave.OnNotify -= GameplaySave;
		}
		if (NotifireGameplayPlayRandomMusic != null)
		{
			NotifireGameplayPlayRandomMusic.OnNotify -= PlayRandomMusic;
		}
		if (NotifireGameplayHideTutorial != null)
		{
			NotifireGameplayHideTutorial.OnNotify -= HideTutorial;
		}
		if(NotifireGameplayButtonPlay != null)
		{
			NotifireGameplayButtonPlay.OnNotify -= ButtonPlay;
		}
		if(NotifireGameplayLooseSecondChance != null)
		{
			NotifireGameplayLooseSecondChance.OnNotify -= PlaySecondChance;
		}
		if(NotifireBuyOffADS != null)
		{
			NotifireBuyOffADS.OnNotify -= BuyOffADS;
		}
		if(ParameterSystemVolumeSound != null)
		{
			ParameterSystemVolumeSound.OnChange -= ParameterVolumeSoundChanged;
		}
		if(NotifireTutorialButtonLeft != null)
		{
			NotifireTutorialButtonLeft.OnNotify -= ButtonLeftTutorial;
		}
		if(NotifireTutorialButtonRight != null)
		{
			NotifireTutorialButtonRight.OnNotify -= ButtonRightTutorial;
		}
		if(NotifirePerkBounce != null)
		{
			NotifirePerkBounce.OnNotify -= PerkBounce;
		}
		if(NotifirePerkDestroyer != null)
		{
			NotifirePerkDestroyer.OnNotify -= PerkDestroyer;
		}
		if(NotifirePerkMultiply != null)
		{
			NotifirePerkMultiply.OnNotify -= PerkMultiply;
		}
		if(NotifireBlitzMode!=null)
		{
			NotifireBlitzMode.OnNotify -= PlayBlitzMode;
		}
		if(NotifireLimitMoveMode!=null)
		{
			NotifireLimitMoveMode.OnNotify -= PlayLimitMoveMode;
		}
		if(NotifireNormalMode != null)
		{
			NotifireNormalMode.OnNotify -= PlayNormalMode;
		}
		if(NotifireTimeGeneratingMode != null)
		{
			NotifireTimeGeneratingMode.OnNotify -= PlayTimeGeneratingMode;
		}
		if(NotifireTimerMode != null)
		{
			NotifireTimerMode.OnNotify -= PlayTimerMode;
		}
		if(ParameterBestScore != null)
		{
			ParameterBestScore.OnChange -= SaveScoreInCloud;
		}
		if(ParameterGameplayWatchAdsForUndo != null)
		{
			ParameterGameplayWatchAdsForUndo.OnChange -= CheckUndoForAnalytics;
		}
		if(NotifireSaveCloudAndroid != null)
		{
			NotifireSaveCloudAndroid.OnNotify -= mSaveCloudAndroid;
		}
		if(NotifireGameplayPauseHome != null)
		{
			NotifireGameplayPauseHome.OnNotify -= ButtonPauseHome;
		}
		if(NotifireShareButtonUndo != null)
		{
			NotifireShareButtonUndo.OnNotify -= ButtonShareForUndoDisable;
		}
		if(NotifireActivateShareButtonUndo != null)
		{
			NotifireActivateShareButtonUndo.OnNotify -= ButtonShareForUndoEnable;
		}
		if(NotifireActivateADSButtonUndo != null)
		{
			NotifireActivateADSButtonUndo.OnNotify -= ButtonADSForUndoEnable;
		}
		if(NotifireADSButtonUndo != null)
		{
			NotifireADSButtonUndo.OnNotify -= ButtonADSForUndoDisable;
		}
		if(NotifireBarTutorialShowed != null)
		{
			NotifireBarTutorialShowed.OnNotify -= SetFinishBarTutorial;
		}
		if(NotifireButtonAdsUndo != null)
		{
			NotifireButtonAdsUndo.OnNotify -= ButtonAdsUndo;
		}
		if(NotifireButtonShareUndo != null)
		{
			NotifireButtonShareUndo.OnNotify -= ButtonShareUndo;
		}
		if(NotifireButtonBuyUndo != null)
		{
			NotifireButtonBuyUndo.OnNotify -= ButtonBuyUndo;
		}
		if(NotifireButtonBuyUndoNotResponse != null)
		{
			NotifireButtonBuyUndoNotResponse.OnNotify -= ButtonBuyUndoNotResponse;
		}
		if(NotifireLoadWindowHide != null)
		{
			NotifireLoadWindowHide.OnNotify -= LoadWindowHide;
		}
		if(NotifireResetLoadTimeForAdsWindow != null)
		{
			NotifireResetLoadTimeForAdsWindow.OnNotify -= ResetLoadTimeForAdsWindow;
		}
		if(NotifireSetLocalyDataIntoCloud != null)
		{
			NotifireSetLocalyDataIntoCloud.OnNotify -= SetLocalyDataIntoCloud;
		}
		if(NotifireClosingLoadCloudEvent != null)
		{
			NotifireClosingLoadCloudEvent.OnNotify -= ClosingLoadCloudEvent;
		}
		if(NotifireLeaderboardShow != null)
		{
			NotifireLeaderboardShow.OnNotify -= LeaderboardShow;
		}
		if(NotifireCallUpdate != null)
		{
			NotifireCallUpdate.OnNotify -= CallUpdate;
		}
		if(NotifireSendFeedbackRateUs != null)
		{
			NotifireSendFeedbackRateUs.OnNotify -= SendFeedbackRateUs;
		}
		if(NotifireSendFeedback != null)
		{
			NotifireSendFeedback.OnNotify -= SendFeedback;
		}
		if(NotifireSetSuccessFeedback != null)
		{
			NotifireSetSuccessFeedback.OnNotify -= SetSuccessFeedback;
		}
		if(NotifireSetFeedbackButtonActive != null)
		{
			NotifireSetFeedbackButtonActive.OnNotify -= SetFeedbackButtonActive;
		}
		if(NotifireCheckStateFeedbackButton != null)
		{
			NotifireCheckStateFeedbackButton.OnNotify -= CheckStateFeedbackButton;
		}
		if(NotifireShake != null)
		{
			NotifireShake.OnNotify -= Shake;
		}
		if(NotifireShuffle != null)
		{
			NotifireShuffle.OnNotify -= Shuffle;
		}
		if(NotifireSetShake != null)
		{
			NotifireSetShake.OnNotify -= SetShake;
		}
		if(NotifireSetShuffle != null)
		{
			NotifireSetShuffle.OnNotify -= SetShuffle;
		}
		if(NotifireCleanScoresForWeek != null)
		{
			NotifireCleanScoresForWeek.OnNotify -= CleanScoresForWeek;
		}
		if(NotifireHideBorderAndShadow != null)
		{
			NotifireHideBorderAndShadow.OnNotify -= HideBorderAndShadow;
		}
	}

	/// <summary>
	/// Reads the field rather than par and maps the remaining count to a code in reverse. Counting
	/// down from 4: the first ad (4 to 3) sends nothing, 3 to 2 sends 1, 2 to 1 sends 2 and 1 to 0
	/// sends 3. Counts of 4 or more, 3, or below 0 send nothing, so refilling to 4 never produces a
	/// report.
	/// </summary>
	private void CheckUndoForAnalytics(IParameter par)
	{
		if(ParameterGameplayWatchAdsForUndo.ValueAsInteger == 2)
		{
			AnaliticsController.Instance.OnAdUndoNotify(1);
		}
		else if(ParameterGameplayWatchAdsForUndo.ValueAsInteger == 1)
		{
			AnaliticsController.Instance.OnAdUndoNotify(2);
		}
		else if(ParameterGameplayWatchAdsForUndo.ValueAsInteger == 0)
		{
			AnaliticsController.Instance.OnAdUndoNotify(3);
		}
	}

	/// <summary>
	/// Public handler for the HideBorderAndShadow notifier; it ignores the argument and asks
	/// RunAnimators to hide the borders.
	/// </summary>
	public void HideBorderAndShadow(IParameter parameter)
	{
		RunAnimators.Instance.HideBorders();
	}

	/// <summary>
	/// Clears the weekly scores through StatsController when the CleanScoresForWeek notifier fires.
	/// </summary>
	private void CleanScoresForWeek(IParameter par)
	{
		StatsController.Instance.CleanScoreForWeek();
	}

	/// <summary>
	/// Has the same effect as Shake, so both notifiers shake the board immediately; this differs
	/// from SetShuffle, which does not shuffle.
	/// </summary>
	private void SetShake(IParameter par)
	{
		Shake(par);
	}

	/// <summary>
	/// Does not shuffle; it only sets the ads template's adsButton to ADSButton.Shuffle, leaving
	/// the actual shuffle to whatever reads that field.
	/// </summary>
	private void SetShuffle(IParameter par)
	{
		// The ads template is found by type rather than by key, and the next line uses it
		// directly, so it has to be present in the template tree.
		TemplateUnityADS _ads = TemplateRoot.Instance.FindTemplate<TemplateUnityADS>();
		_ads.adsButton = ADSButton.Shuffle;
	}

	/// <summary>
	/// Forwards to ShakeController; both the Shake and SetShake notifiers end up here.
	/// </summary>
	private void Shake(IParameter par)
	{
		ShakeController.Instance.Shake();
	}

	/// <summary>
	/// Forwards to ShuffleController.ShufflePux when the Shuffle notifier fires.
	/// </summary>
	private void Shuffle(IParameter par)
	{
		ShuffleController.Instance.ShufflePux();
	}

	/// <summary>
	/// One-time step called from InitParameters while the first-update flag is true.
	/// </summary>
	private void SetFinishForFirstGameInFirstUpdate()
	{
		// The key is the SavePucks parameter URL string, so this removes the PlayerPrefs entry
		// stored under that exact name.
		PlayerPrefs.DeleteKey(URLParameterSavePucks);
		// Clearing the flag keeps this step from running again on a later Init.
		ParameterFirstGameInFirstUpdate.Value = false;
	}

	/// <summary>
	/// The feedback handlers from here are public and each forwards to one controller; this one and
	/// SendFeedbackRateUs call the two send methods of SubmitingFeedbackController.
	/// </summary>
	public void SendFeedback(IParameter par)
	{   
		SubmitingFeedbackController.Instance.SentFeedback();
	}

	public void SendFeedbackRateUs(IParameter par)
	{
		SubmitingFeedbackController.Instance.SentFeedbackRateUs();
	}

	/// <summary>
	/// Marks feedback as successful on GUIController, not on the feedback controller the
	/// neighbouring handlers use.
	/// </summary>
	public void SetSuccessFeedback(IParameter par)
	{
		GUIController.Instance.SetSuccessFeedback();
	}

	/// <summary>
	/// Forwards to SubmitingFeedbackController to make the feedback button active.
	/// </summary>
	public void SetFeedbackButtonActive(IParameter par)
	{
		SubmitingFeedbackController.Instance.SetFeedbackButtonActive();
	}

	/// <summary>
	/// Asks SubmitingFeedbackController to check the feedback button state; the argument is
	/// ignored.
	/// </summary>
	public void CheckStateFeedbackButton(IParameter par)
	{
		SubmitingFeedbackController.Instance.CheckButtonFeedbackState();
	}

    /// <summary>
    /// Records that the bar tutorial was shown; the notifier that triggers it is the one created
    /// with the BarTutorialHide key.
    /// </summary>
    private void SetFinishBarTutorial(IParameter parameter)
    {
        ParameterShowBarTutorial.Value = true;
    }

	/// <summary>
	/// Forwards the play button to GUIController.
	/// </summary>
	private	void ButtonPlay(IParameter parameter)
	{
		GUIController.Instance.ButtonPlay();
	}

	/// <summary>
	/// Forwards the home button on the pause screen to GUIController.
	/// </summary>
	private	void ButtonPauseHome(IParameter par)
	{
		GUIController.Instance.ButtonPauseHome();
	}

	/// <summary>
	/// Ignores the argument and assigns ParameterSystemVolumeSound itself to
	/// AudioController.SystemVolume, so it needs InitParameters to have set that field.
	/// </summary>
	private void ParameterVolumeSoundChanged(IParameter parameter)
	{
		AudioController.Instance.SystemVolume = ParameterSystemVolumeSound;
	}

	/// <summary>
	/// Starts random music through MusicController, not through the two music templates stored by
	/// InitMusic.
	/// </summary>
	private	void PlayRandomMusic(IParameter parameter)
	{
		MusicController.Instance.PlayRandomMusic();
	}
	
	/// <summary>
	/// Forwards to GUIController.HideTutorial when the hide tutorial notifier fires.
	/// </summary>
	private void HideTutorial(IParameter parameter)
	{
		GUIController.Instance.HideTutorial();
	}

	/// <summary>
	/// The flag is set before ChangeButton runs, so anything ChangeButton reads from
	/// ParameterOffADS already holds true.
	/// </summary>
	private void BuyOffADS(IParameter parameter)
	{
		ParameterOffADS.Value = true;
		NoADSController.Instance.ChangeButton();
	}

	/// <summary>
	/// Writes the serialized true under KEY_IS_PUX_CAN_MOVING before telling GUIController about
	/// the sharing event; the undo branch of ButtonADSForUndoDisable writes the same key and value.
	/// </summary>
	private void ButtonShareForUndoDisable(IParameter par)
	{
		PlayerPrefs.SetString("KEY_IS_PUX_CAN_MOVING", Lib.SerializeToString(true));

		GUIController.Instance.SharingEvent();
	}

	/// <summary>
	/// Only reports to analytics that a purchase got no response; no game state changes here.
	/// </summary>
	private void ButtonBuyUndoNotResponse(IParameter par)
	{
		AnaliticsController.Instance.EventOfBoughtDoesNotResponse();
	}

	/// <summary>
	/// Forwards the buy undo button to GUIController.
	/// </summary>
	private void ButtonBuyUndo(IParameter par)
	{
		GUIController.Instance.ButtonBuyUndo();
	}

	/// <summary>
	/// Forwards the share undo button to GUIController.ButtonShare.
	/// </summary>
	private void ButtonShareUndo(IParameter par)
	{
		GUIController.Instance.ButtonShare();
	}

	/// <summary>
	/// Forwards the ads undo button to GUIController.
	/// </summary>
	private void ButtonAdsUndo(IParameter par)
	{
		GUIController.Instance.ButtonAdsUndo();
	}

	/// <summary>
	/// Called when the load dialog starts to hide.
	/// </summary>
	private void LoadWindowHide(IParameter par)
	{
		// LoadWindowControll can be null, in which case the notification is dropped without
		// effect.
		if(GUIController.Instance.LoadWindowControll != null)
		{
			GUIController.Instance.LoadWindowControll.SetLoadWindowHide();
		}
	}

	/// <summary>
	/// Forwards to GUIController.NoAds; the argument is ignored.
	/// </summary>
	private void ResetLoadTimeForAdsWindow(IParameter par)
	{
		GUIController.Instance.NoAds();
	}

	private void ButtonShareForUndoEnable(IParameter par)
	{
	}

	/// <summary>
	/// GUIController's current reward type chooses which of the three counters to lower and which
	/// connection controller's ads button to disable; for any other reward type nothing changes.
	/// </summary>
	private void ButtonADSForUndoDisable(IParameter par)
	{
		if(GUIController.Instance.RewardType == ButtonsRewardType.UndoReward)
		{
			// Only the undo branch writes the moving flag; the nudge and shuffle branches skip it.
			PlayerPrefs.SetString("KEY_IS_PUX_CAN_MOVING", Lib.SerializeToString(true));

			// The value goes through its string form, so it must print as an integer or int.Parse
			// throws. Example: 3 becomes 2, and if assignment raises OnChange,
			// CheckUndoForAnalytics reports code 1 for the new value 2.
			int value = int.Parse(ParameterGameplayWatchAdsForUndo.Value.ToString());
			ParameterGameplayWatchAdsForUndo.Value = value - 1;
			// Once the count is lowered, the ads button of the undo connection controller is
			// disabled.
			UndoInternetConnectionController.Instance.AdsButton.DisableButton();
		}
		else if(GUIController.Instance.RewardType == ButtonsRewardType.NudgeReward)
		{
			// Same counting for nudge, with no PlayerPrefs write and no analytics handler on this
			// parameter.
			int value = int.Parse(ParameterGameplayWatchAdsForNudge.Value.ToString());
			ParameterGameplayWatchAdsForNudge.Value = value - 1;
			NudgeInternetConnectionController.Instance.AdsButton.DisableButton();
		}
		else if(GUIController.Instance.RewardType == ButtonsRewardType.ShuffleReward)
		{
			// Same counting for shuffle; for example, a count of 4 becomes 3 before the shuffle
			// ads button is disabled.
			int value = int.Parse(ParameterGameplayWatchAdsForShuffle.Value.ToString());
			ParameterGameplayWatchAdsForShuffle.Value = value - 1;
			ShuffleInternetConnectionController.Instance.AdsButton.DisableButton();
		}
	}

	/// <summary>
	/// Resets the undo timing analyzer and refills all three counters, not only the one for undo;
	/// it writes through the static Instance rather than through this object.
	/// </summary>
	private void ButtonADSForUndoEnable(IParameter par)
	{
		AnaliticsController.Instance.UndoTimeAnalyzer.ResetAnalyzer();
		// With CheckUndoForAnalytics attached, setting 4 sends no report, because only 2, 1 and 0
		// are mapped.
		Instance.ParameterGameplayWatchAdsForUndo.Value = 4;
		Instance.ParameterGameplayWatchAdsForNudge.Value = 4;
		Instance.ParameterGameplayWatchAdsForShuffle.Value = 4;
	}

	/// <summary>
	/// Forwards to GUIController.SetPauseOff.
	/// </summary>
	private void PauseOff(IParameter parameter)
	{
		GUIController.Instance.SetPauseOff();
	}

	/// <summary>
	/// Forwards to GUIController.SetPauseOn.
	/// </summary>
	private void PauseOn(IParameter parameter)
	{
		GUIController.Instance.SetPauseOn ();
	}

	/// <summary>
	/// Each mode notifier passes its own GameMode to the single GUIController.PlayMode entry; the
	/// time-generating notifier maps to GameMode.TimeGenerationMode.
	/// </summary>
	private void PlayNormalMode(IParameter param)
	{
		GUIController.Instance.PlayMode(GameMode.NormalMode);
	}

	private void PlayTimerMode(IParameter param)
	{
		GUIController.Instance.PlayMode(GameMode.TimerMode);
	}

	private void PlayLimitMoveMode(IParameter param)
	{
		GUIController.Instance.PlayMode(GameMode.LimitMoveMode);
	}

	private void PlayTimeGeneratingMode(IParameter param)
	{
		GUIController.Instance.PlayMode(GameMode.TimeGenerationMode);
	}

	private void PlayBlitzMode(IParameter param)
	{
		GUIController.Instance.PlayMode(GameMode.BlitzMode);
	}

	/// <summary>
	/// The current game is ended first through LevelGenerator.Loose, then the undo analyzer and all
	/// reward state are cleared, and only then does GUIController restart. The new game therefore
	/// begins with 4 ad views and no share used, for each of undo, nudge and shuffle.
	/// </summary>
	private void GameplayRestart(IParameter parameter)
	{
		LevelGenerator.Instance.Loose();

		// Resetting the analyzer before the undo counter changes keeps timing analytics from
		// carrying over from the game that just ended.
		AnaliticsController.Instance.UndoTimeAnalyzer.ResetAnalyzer();
		Instance.ParameterGameplayWatchAdsForUndo.Value = 4;
		// Share flags go back to false so that sharing can be used again for undo, nudge and
		// shuffle in the next game.
		Instance.ParameterGameplayShareForUndo.Value = false;
		Instance.ParameterGameplayWatchAdsForNudge.Value = 4;
		Instance.ParameterGameplayShareForNudge.Value = false;
		Instance.ParameterGameplayWatchAdsForShuffle.Value = 4;
		Instance.ParameterGameplayShareForShuffle.Value = false;
		// Restart comes last, after every counter and flag above already holds its fresh value.
		GUIController.Instance.RestartGame();
	}

	/// <summary>
	/// Forwards to GUIController.ResetGame; unlike GameplayRestart, no counters or flags are
	/// touched here.
	/// </summary>
	private void GameplayReset(IParameter parameter)
	{
		GUIController.Instance.ResetGame();
	}
	
	/// <summary>
	/// User data is written through Initializator before GUIController saves the game; the
	/// SaveCloudAndroid delegate makes the same SetUserData call.
	/// </summary>
	private void GameplaySave(IParameter parameter)
	{
		Initializator.Instance.SetUserData();
		GUIController.Instance.SaveGame();
	}
	
	/// <summary>
	/// The three perk handlers each forward to the matching perk method on GUIController.
	/// </summary>
	private void PerkBounce(IParameter parameter)
	{
		GUIController.Instance.PerkBounce();
	}
	
	private void PerkDestroyer(IParameter parameter)
	{
		GUIController.Instance.PerkDestroyer();
	}
	
	private void PerkMultiply(IParameter parameter)
	{
		GUIController.Instance.PerkMultiply();
	}

	/// <summary>
	/// Looks up the cloud storage by key on every best-score change instead of keeping a field;
	/// when none is found, it only logs a warning and nothing is saved.
	/// </summary>
	private void SaveScoreInCloud(IParameter par)
	{
		TemplateUtStorage _storage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>("Storage.Cloud");
		if(_storage == null)
		{
			Debug.Log("WARNING! : THERE IS NO ANY STORAGES");
		}
		else
		{
			_storage.Save();
		}
	}

	/// <summary>
	/// Calls a static method on SaveInApp42Template and ignores the argument.
	/// </summary>
	private void SetLocalyDataIntoCloud(IParameter par)
	{
		SaveInApp42Template.SetZeroUserDataToCurrentUser();
	}

	/// <summary>
	/// Forwards the closing of the cloud load dialog to GUIController.
	/// </summary>
	private void ClosingLoadCloudEvent(IParameter par)
	{
		GUIController.Instance.ClosingLoadCloud();
	}

	/// <summary>
	/// Forwards the second chance offered after losing to GUIController.SecondChance.
	/// </summary>
	private void PlaySecondChance(IParameter parameter)
	{
		GUIController.Instance.SecondChance();
	}

	/// <summary>
	/// The left and right tutorial buttons each drive one animation direction on
	/// TutorialController.
	/// </summary>
	private void ButtonLeftTutorial(IParameter par)
	{
		TutorialController.Instance.AnimateLeft();
	}
	
	private void ButtonRightTutorial(IParameter par)
	{
		TutorialController.Instance.AnimateRight();
	}

	/// <summary>
	/// Forwards to GUIController.LeaderboardShow; the stored LeaderboardScores field is not used
	/// here.
	/// </summary>
	private void LeaderboardShow(IParameter par)
	{
		GUIController.Instance.LeaderboardShow();
	}

	/// <summary>
	/// Opens the update window through UpdateVersionController when the CallUpdate notifier fires.
	/// </summary>
	private void CallUpdate(IParameter par)
	{
		UpdateVersionController.Instance.CallUpdateWindow();
	}
}
