/*
 * Shows the combo count against feverComboCount in this object's Text and drives the Animator's
 * Fever flag. ComboProcessor turns fever on once the count reaches the threshold, and
 * TransitionForFever turns it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboManager : MonoBehaviour
{
    public static ComboManager ptr;

    public int comboCounter;
    public bool isFeverMode;
    public int feverComboCount;

    void Awake()
    {
        ptr = this;
    }

    public void ComboProcessor()
    {
        GetComponent<Text>().text = "combo " + comboCounter + "/" + feverComboCount;
        // The isFeverMode check keeps counts past the threshold from setting Fever again.
        if (comboCounter >= feverComboCount && !isFeverMode)
        {
            isFeverMode = true;
            GetComponent<Animator>().SetBool("Fever", true);
        }
    }

    public void TransitionForFever()
    {
        isFeverMode = false;
        GetComponent<Animator>().SetBool("Fever", false);
    }

    public void ClearComboBar()
    {
        GetComponent<Text>().text = "combo 0/" + feverComboCount;
    }
}
