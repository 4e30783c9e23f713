/*
 * Fires the Animator's In or Out trigger on request; Awake publishes the instance in the static
 * ptr.
 */
using UnityEngine;

public class TitleTextScript : MonoBehaviour
{
    public static TitleTextScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void TitleTextOut()
    {
        GetComponent<Animator>().SetTrigger("Out");
    }

    public void TitleTextIn()
    {
        GetComponent<Animator>().SetTrigger("In");
    }
}
