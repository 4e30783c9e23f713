/*
 * EnableGreenParticleSystem switches this object on; nothing here switches it off again.
 */
using UnityEngine;

public class GreenParticleSystem : MonoBehaviour
{
    public static GreenParticleSystem ptr;

    void Awake()
    {
        ptr = this;
    }

    public void EnableGreenParticleSystem()
    {
        gameObject.SetActive(true);
    }
}
