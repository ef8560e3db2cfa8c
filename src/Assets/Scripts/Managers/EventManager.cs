/*
 * Lazily created singleton that relays game and menu events. Each Dispatch method raises its event
 * only when at least one handler is subscribed, so dispatching with no handlers does nothing.
 */
using System;

public class EventManager
{
    private static EventManager instance { get; set; }
    public static EventManager Instance { get { if (instance == null) instance = new EventManager(); return instance; } }

    public event EventHandler GameEvent;

    public event EventHandler MenuEvent;

    public void Setup()
    {

    }

    public void DispatchGameEvent(System.Object sender, GameEventArgs e) 
    { 
        if (GameEvent != null)
            GameEvent(sender, e); 
    }

    public void DispatchMenuEvent(System.Object sender, MenuEventArgs e) 
    { 
        if (MenuEvent != null)
            MenuEvent(sender, e); 
    }


}
