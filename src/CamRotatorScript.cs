/*
 * Fires the Quake or Wobble trigger on this object's Animator; Awake publishes the instance in the
 * static ptr.
 */
using UnityEngine;

public class CamRotatorScript : MonoBehaviour
{
    public static CamRotatorScript ptr;

    void Awake()
    {
        ptr = this;
    }

    public void CameraPlateLandQuake()
    {
        GetComponent<Animator>().SetTrigger("Quake");
    }

    public void CameraWobble()
    {
        GetComponent<Animator>().SetTrigger("Wobble");
    }
}
