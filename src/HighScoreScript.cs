/*
 * Awake stores the instance in ptr; HighScoreAppear writes the current score into its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreScript : MonoBehaviour
{
    public static HighScoreScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void HighScoreAppear()
    {
        GetComponent<Text>().text = "new best " + ScoreManager.ptr.score;
    }
}
