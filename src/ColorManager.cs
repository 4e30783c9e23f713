/*
 * Awake publishes the instance in ptr; EnvironmentColorChangeMain fires the Animator's ChangeColor
 * trigger.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    public static ColorManager ptr;

    void Awake()
    {
        ptr = this;
    }

    public void EnvironmentColorChangeMain()
    {
        GetComponent<Animator>().SetTrigger("ChangeColor");
    }
}
