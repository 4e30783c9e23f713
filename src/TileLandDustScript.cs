using UnityEngine;

public class TileLandDustScript : MonoBehaviour
{
    public static TileLandDustScript ptr;

    void Awake()
    {
        ptr = this;
    }

    /// <summary>
    /// Child 0 is the first plate's dust and child 1 the second's.
    /// </summary>
    public void DustEffect1(Vector3 position)
    {
        transform.GetChild(0).localPosition = position;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void DustEffect2(Vector3 position)
    {
        transform.GetChild(1).localPosition = position;
        transform.GetChild(1).gameObject.SetActive(true);
    }
}
