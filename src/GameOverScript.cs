/*
 * Fires the Animator's Appear or Disappear trigger on request; Awake publishes the instance in the
 * static ptr.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour
{
    public static GameOverScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void GameOverAppear()
    {
        GetComponent<Animator>().SetTrigger("Appear");
    }

    public void GameOverDisappear()
    {
        GetComponent<Animator>().SetTrigger("Disappear");
    }
}
