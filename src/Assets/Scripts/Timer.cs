/*
 * Counts a Slider down from targetTime by Step every physics tick and raises timerEnded when it
 * reaches zero; calling OntimerEnded directly ends the match early.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{

    public System.Action timerEnded;
    [SerializeField]
    private float targetTime = 60.0f;
    [SerializeField]
    private float Step = 0.5f;

    private bool once;
    private Slider timer;

    private void Awake()
    {
        timer = GetComponent<Slider>();
        timer.maxValue = targetTime;
        timer.value = targetTime;
    }

    private void FixedUpdate()
    {
        timer.value -= Step;
        // With 60 and 0.5 at a 0.02 s tick, zero arrives after 120 ticks, about 2.4 s, and once
        // blocks any repeat.
        if (timer.value <= 0 && !once)
        {
            OntimerEnded();
            once = true;
        }
    }
    public void OntimerEnded()
    {
        if (timerEnded != null)
        {
            timerEnded();
        }
    }
}
