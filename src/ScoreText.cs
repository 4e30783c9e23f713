/*
 * Publishes its instance in the static ptr when it awakes; no other behaviour.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour
{
    public static ScoreText ptr;

    void Awake()
    {
        ptr = this;
    }
}
