/*
 * Keeps the score and writes it to the ScoreText object's Text. ResetScore zeroes the score and
 * loads the saved best from ZPlayerPrefs. IncrementScore raises a flag that ScoreHasIncreased
 * clears, so two rises before one poll read as one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager ptr;

    public int score;
    public int storedScore;

    private bool scoreIncreased;

    void Awake()
    {
        ptr = this;
    }

    public void IncrementScore()
    {
        score++;
        scoreIncreased = true;
        ScoreText.ptr.GetComponent<Text>().text = "score " + score;
    }

    public void ResetScore()
    {
        score = 0;
        storedScore = ZPlayerPrefs.GetInt("FourTilesStoredScore");
        ScoreText.ptr.GetComponent<Text>().text = "score 0, best " + storedScore;
    }

    /// <summary>
    /// True once after each rise of the score.
    /// </summary>
    public bool ScoreHasIncreased()
    {
        bool increased = scoreIncreased;
        scoreIncreased = false;
        return increased;
    }
}
