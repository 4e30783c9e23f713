// Stand-in for the Google Play Games service (sign-in, achievements, leaderboard): each call
// prints what it would send. No network.
using UnityEngine;

public class GooglePlay : MonoBehaviour
{
    public static GooglePlay ptr;

    void Awake()
    {
        ptr = this;
    }

    private void Send(string request)
    {
        Engine.Log("GooglePlay: " + request);
    }

    public void GooglePlayAuth()
    {
        Send("sign in");
    }

    public void FirstDualAch()
    {
        Send("unlock achievement First Dual");
    }

    public void FirstTrioAch()
    {
        Send("unlock achievement First Trio");
    }

    public void Pts100Ach()
    {
        Send("unlock achievement 100 Points");
    }

    public void Pts200Ach()
    {
        Send("unlock achievement 200 Points");
    }

    public void Pts500Ach()
    {
        Send("unlock achievement 500 Points");
    }

    public void NearDeathAch()
    {
        Send("unlock achievement Near Death");
    }

    public void InvincibleAch()
    {
        Send("unlock achievement Invincible");
    }

    public void UpdateLeaderboardMain()
    {
        Send("post score " + ScoreManager.ptr.score + " to leaderboard Main");
    }
}
