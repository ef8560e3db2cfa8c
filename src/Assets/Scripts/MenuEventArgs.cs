/*
 * Payload for menu events: an event name and, for state changes, the new state.
 */
using UnityEngine;
using System;

public class MenuEventArgs : System.EventArgs, IFBArgs
{
    // =Properties=
    public string EventName { get; set; }
    public StaticData.State State { get; set; }

}
