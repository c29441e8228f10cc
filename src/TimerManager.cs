using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts down every started timer once per frame and runs those that are due.
/// </summary>
public class TimerManager
{
    static List<Timer> _Timers = new List<Timer>();

    public static void Add(Timer timer)
    {
        _Timers.Add(timer);
    }

    public static void Update()
    {
        List<Timer> due = new List<Timer>();
        foreach (Timer timer in _Timers)
        {
            timer._Time -= Time.deltaTime;
            if (timer._Time <= 0)
            {
                due.Add(timer);
            }
        }

        // Due timers leave the list before they run, so a callback may start new timers; those
        // count down from the next frame.
        _Timers.RemoveAll(due.Contains);
        foreach (Timer timer in due)
        {
            timer.Run();
        }
    }
}
