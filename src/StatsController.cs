/*
 * Keeps game statistics in stored parameters. Per-session counters count upward, and each all-time
 * best is raised to match a session counter that passes it. A static Instance points to the most
 * recently awakened component.
 */
using UnityEngine;

public class StatsController : MonoBehaviour 
{
	public static StatsController Instance;


	public void CleanValuesForSession()
	{
		GUIWrapper.Instance.ParameterBestGameCrownsForSession.Value = 0;
		GUIWrapper.Instance.ParameterBestGameMergeForSession.Value = 0;
	}

	// --- Stats -----------------------------------
	public void UpBestGameCrowns()
	{
		AddAndCheckValue(GUIWrapper.Instance.ParameterBestGameCrownsForSession, GUIWrapper.Instance.ParameterBestGameCrowns);
	}

	/// <summary>
	/// Counts one combo in the running total, whatever its size. The best is replaced only by a
	/// strictly larger value: with a best of 5, a value of 5 leaves it, and 6 replaces it.
	/// </summary>
	public void UpBestGameCombos(int value)
	{
		GUIWrapper.Instance.ParameterTotalCombos.Value = GUIWrapper.Instance.ParameterTotalCombos.ValueAsInteger + 1;
		if (value > GUIWrapper.Instance.ParameterBestGameCombos.ValueAsInteger)
		{
			GUIWrapper.Instance.ParameterBestGameCombos.Value = value;
		}
	}

	public void UpBestGameMerge()
	{
		GUIWrapper.Instance.ParameterTotalMerge.Value = GUIWrapper.Instance.ParameterTotalMerge.ValueAsInteger + 1;
		AddAndCheckValue(GUIWrapper.Instance.ParameterBestGameMergeForSession, GUIWrapper.Instance.ParameterBestGameMerge);
	}


	// --- Quest -----------------------------------
	public void AddScoreForWeek(int score)
	{
		// Runs the weekly-reset check before writing, so the new score goes into the current
		// week's values.
		GUIWrapper.Instance.CommandCheckCleanForWeek.Execute();

		TemplateUtParameter CurrentWeek = GUIWrapper.Instance.ParameterWeeklyPeriod;
		TemplateUtParameter CurrentBestWeek = GUIWrapper.Instance.ParameterWeeklyBest;
		// Overwrites the week's score instead of adding to it.
		CurrentWeek.Value = score;

		if (CurrentWeek.ValueAsInteger > CurrentBestWeek.ValueAsInteger)
		{
			CurrentBestWeek.Value = CurrentWeek.ValueAsInteger;
		}
	}

	public void CleanScoreForWeek()
	{
		GUIWrapper.Instance.ParameterWeeklyPeriod.Value = 0;
		GUIWrapper.Instance.ParameterWeeklyBest.Value = 0;
	}


	// --- Other -----------------------------------
	void Awake() 
	{
		Instance = this;
	}

	/// <summary>
	/// Increments the session counter, then raises the best if the counter passes it; with a
	/// session of 3 and a best of 3, the session becomes 4 and the best becomes 4.
	/// </summary>
	private void AddAndCheckValue(TemplateUtParameter session, TemplateUtParameter value)
	{
		session.Value = session.ValueAsInteger + 1;
		if (session.ValueAsInteger > value.ValueAsInteger)
		{
			value.Value = session.ValueAsInteger;
		}
	}
}
