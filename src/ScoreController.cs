using UnityEngine;

/// <summary>
/// The score of the round. Every change goes to GUIController.SetScore, which shows it, keeps the
/// weekly score and raises the mode's best score.
/// </summary>
public class ScoreController : MimelixMonoBehaviour
{
    public static ScoreController Instance;

    [HideInInspector]
    public int Score;
    /// <summary>
    /// Set once this round's score has passed the best score shown for the mode.
    /// </summary>
    [HideInInspector]
    public bool PlayerBeatBestScore;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A round starts from 0; a board restored from a save sets its own score afterwards.
    /// </summary>
    public void Init()
    {
        PlayerBeatBestScore = false;
        SetScore(0);
    }

    public void PlusScore(int score)
    {
        Score += score;
        if (Score > GUIWrapper.Instance.ParameterBestScoreForDisplaying.ValueAsInteger)
        {
            PlayerBeatBestScore = true;
        }
        GUIController.Instance.SetScore(Score);
    }

    public void SetScore(int score)
    {
        Score = score;
        GUIController.Instance.SetScore(Score);
    }
}
