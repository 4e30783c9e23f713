/*
 * Fires the PopIn or PopOut trigger on this object's Animator; Awake publishes the instance in the
 * static ptr.
 */
using UnityEngine;

public class UIScript : MonoBehaviour
{
    public static UIScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void MenuPopinMain()
    {
        GetComponent<Animator>().SetTrigger("PopIn");
    }

    public void MenuPopoutMain()
    {
        GetComponent<Animator>().SetTrigger("PopOut");
    }
}
