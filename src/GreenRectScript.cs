/*
 * EnableRedRect fires the Animator's Flash trigger; Awake publishes the instance in ptr.
 */
using UnityEngine;

public class GreenRectScript : MonoBehaviour
{
    public static GreenRectScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void EnableRedRect()
    {
        GetComponent<Animator>().SetTrigger("Flash");
    }
}
