/*
 * Keeps the life count and shows it as "lives N" in this object's Text; ResetLives sets 3, and
 * ProcessLives subtracts one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesManager : MonoBehaviour
{
    public static LivesManager ptr;

    public int lives;

    void Awake()
    {
        ptr = this;
    }

    public void ResetLives()
    {
        lives = 3;
        GetComponent<Text>().text = "lives " + lives;
    }

    public void ProcessLives()
    {
        lives--;
        GetComponent<Text>().text = "lives " + lives;
    }
}
