using UnityEngine;
using UnityEngine.UI;

public class HighScreoScript : MonoBehaviour
{
    public static HighScreoScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void HighScoreAppear()
    {
        // Shows the current score; nothing here checks that it beats the stored best.
        GetComponent<Text>().text = "new best " + ScoreManager.ptr.score;
    }
}
