/*
 * EnableVertLinesOnly switches this object on; nothing here switches it off.
 */
using UnityEngine;

public class VertLinesScript : MonoBehaviour
{
    public static VertLinesScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void EnableVertLinesOnly()
    {
        gameObject.SetActive(true);
    }
}
