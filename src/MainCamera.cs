/*
 * Fires the In, Out or WinZoom trigger on this object's Animator; Awake publishes the instance in
 * the static ptr.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    public static MainCamera ptr;

    void Awake()
    {
        ptr = this;
    }

    public void CameraIn()
    {
        GetComponent<Animator>().SetTrigger("In");
    }

    public void CameraOut()
    {
        GetComponent<Animator>().SetTrigger("Out");
    }

    public void CameraWinZoom()
    {
        GetComponent<Animator>().SetTrigger("WinZoom");
    }
}
