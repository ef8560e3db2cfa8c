/*
 * Payload for game events: an event name plus whichever floor, piece, input type, score or
 * position fields that event uses.
 */
using UnityEngine;
using System;

public class GameEventArgs : System.EventArgs, IFBArgs
{
    // =Properties=
    public string EventName { get; set; }
    public FloorPiece FloorPiece { get; set; }
    public FloorController Floor { get; set; }
    public StaticData.InputType InputType { get; set; }
    public float Score { get; set; }
    public Vector3 Position { get; set; }

}
