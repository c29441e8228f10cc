using System;

/// <summary>
/// Calls back once, after the given seconds of game time. TimerManager counts them down.
/// </summary>
public class Timer
{
    public float _Time;
    Action<object> _Callback;
    object _Arg;

    public void Start(float time, Action callback)
    {
        Start(time, delegate { callback(); }, null);
    }

    public void Start(float time, Action<object> callback, object arg)
    {
        _Time = time;
        _Callback = callback;
        _Arg = arg;
        TimerManager.Add(this);
    }

    public void Run()
    {
        _Callback(_Arg);
    }
}
