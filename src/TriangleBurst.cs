/*
 * Publishes its instance in the static ptr when it awakes; no other behaviour.
 */
using UnityEngine;

public class TriangleBurst : MonoBehaviour
{
    public static TriangleBurst ptr;

    void Awake()
    {
        ptr = this;
    }
}
