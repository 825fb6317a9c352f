/*
 * Keeps a crown count for the current game in PlayerPrefs. The getter always reads the stored int,
 * so the backing field only mirrors the last read or write. Adding, setting and resetting all go
 * through the setter.
 */
using UnityEngine;

public class CrownAnalyzerController : MonoBehaviour
{
	private const string KEY_CROWN_INCURRENT_GAME = "CROWN_INCURRENT_GAME";

	private int mCountOfCrownsInCurrentGame;

	public int CountOfCrownsInCurrentGame
	{
		get
		{
			// If nothing has been stored, this returns 0.
			mCountOfCrownsInCurrentGame = PlayerPrefs.GetInt(KEY_CROWN_INCURRENT_GAME);
			return mCountOfCrownsInCurrentGame;
		}
		set
		{
			mCountOfCrownsInCurrentGame = value;
			PlayerPrefs.SetInt(KEY_CROWN_INCURRENT_GAME, value);
		}
	}

	/// <summary>
	/// With the default argument, a stored 2 becomes 3.
	/// </summary>
	public void AddCrownInCurrentGame(int param = 1)
	{
		SetCrownInCurrentGame(CountOfCrownsInCurrentGame + param);
	}

	public void SetCrownInCurrentGame(int param)
	{
		CountOfCrownsInCurrentGame = param;
	}

	public void ResetCounter()
	{
		CountOfCrownsInCurrentGame = 0;
	}
}
