/*
 * Fires an Animator trigger named Show plus the given index, such as Show1 for 1.
 */
using UnityEngine;

public class ComboTexts : MonoBehaviour
{
    public static ComboTexts ptr;

    void Awake()
    {
        ptr = this;
    }

    public void ShowComboText(int index)
    {
        GetComponent<Animator>().SetTrigger("Show" + index);
    }
}
