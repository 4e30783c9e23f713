/*
 * Publishes its instance in the static ptr when it awakes; no other behaviour.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager ptr;

    void Awake()
    {
        ptr = this;
    }
}
