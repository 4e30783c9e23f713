/*
 * Fires the RotateIn, RotateOut or Brighten trigger on this object's Animator; Awake publishes the
 * instance in the static ptr.
 */
using UnityEngine;

public class MeterRotatorScript : MonoBehaviour
{
    public static MeterRotatorScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void RotateMeterIn()
    {
        GetComponent<Animator>().SetTrigger("RotateIn");
    }

    public void RotateMeterOut()
    {
        GetComponent<Animator>().SetTrigger("RotateOut");
    }

    public void EnableBarBrightnessOnce()
    {
        GetComponent<Animator>().SetTrigger("Brighten");
    }
}
