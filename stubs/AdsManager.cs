// Stand-in for the rewarded-ad service: showing an ad prints a line. No network.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager ptr;

    void Awake()
    {
        ptr = this;
    }

    public void ShowRewardedAd()
    {
        Engine.Log("AdsManager: rewarded ad shown");
    }
}
