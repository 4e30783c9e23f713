/*
 * Publishes its instance in the static ptr when it awakes; no other behaviour.
 */
using UnityEngine;

public class RatePage : MonoBehaviour
{
    public static RatePage ptr;

    void Awake()
    {
        ptr = this;
    }
}
