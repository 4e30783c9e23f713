/*
 * Publishes its instance in ptr and fires the Animator's Push trigger on PushMessage.
 */
using UnityEngine;

public class EncourageTextScript : MonoBehaviour
{
    public static EncourageTextScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void PushMessage()
    {
        GetComponent<Animator>().SetTrigger("Push");
    }
}
