/*
 * Empty marker types for system events; the subclass type alone tells which event happened.
 */
using UnityEngine;

public abstract class SystemEvent
{
    protected SystemEvent()
    {

    }
}

public class SystemEvent_BackButtonPressed : SystemEvent
{
    public SystemEvent_BackButtonPressed()
    {

    }
}

public class SystemEvent_OnAppPaused : SystemEvent
{
    public SystemEvent_OnAppPaused()
    {
      
    }
}
