/*
 * Counts waitTime down in Update after StartClock. At zero it shows "time up" and sets
 * killTimerSlider, which only StartClock clears here. EndClock only pauses the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static Timer ptr;

    public bool killTimerSlider;

    private bool running;
    private float timeLeft;

    void Awake()
    {
        ptr = this;
    }

    public void StartClock()
    {
        killTimerSlider = false;
        running = true;
        timeLeft = GameController.ptr.waitTime;
        GetComponent<Text>().text = "answer within " + timeLeft + "s";
    }

    public void EndClock()
    {
        running = false;
    }

    void Update()
    {
        if (running && !killTimerSlider)
        {
            // Example: a waitTime of 5 at 0.02 s a frame runs out after about 250 frames.
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                killTimerSlider = true;
                GetComponent<Text>().text = "time up";
            }
        }
    }
}
