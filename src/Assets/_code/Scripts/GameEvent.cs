/*
 * Holds the shared string names for menu events, game events and saved preferences, plus the score
 * kinds. MenuEvent names travel in MenuEventArgs.EventName and GameEvent names travel in
 * GameEventArgs.EventName through EventManager. Sender and listener must use the same constant,
 * because the events are identified only by these strings.
 */
using UnityEngine;

public static class MenuEvent
{
    public const string OPEN_MENU = "OpenMenu";
    public const string OPEN_HISTORY = "OpenHistory";
    public const string OPEN_SETTINGS = "OpenSettings";
    public const string OPEN_SOUND = "OpenSound";
    public const string OPEN_CONTROLS = "OpenControls";
    public const string OPEN_GAME_OVER = "OpenGameOver";
    public const string SET_DRAG_MODE = "SetDragMode";
    public const string SET_TOUCH_MODE = "SetTouchMode";
    public const string STATE_CHANGED = "StateChanged";

    public const string NEW_GAME = "NewGame";
    public const string CLOSE_MENU = "CloseMenu";
    public const string END_APPLICATION = "EndApp";
}

public static class GameEvent
{
    public const string CENTER_PLAYER = "Center Player";
    public const string GAME_OVER = "Game Over";
    public const string NEW_LOWEST_FLOOR = "New Lowest Floor";
    public const string PLAYER_INPUT = "Player Input";
    public const string PIECE_CLICKED = "Piece Clicked";
    public const string RETURN_FLOOR = "Return Floor";
    public const string STOP_LASER = "Stop Laser";
    public const string UPDATE_DEPTH = "Update Depth";
    public const string UPDATE_LASER_DISTANCE = "Update Laser Distance";
    public const string KILL_PLAYER = "Kill Player";
}

public enum ScoreType
{
    Highscore, SessionBest, Currentscore
}

/// <summary>
/// Keys for values that are stored in Unity's PlayerPrefs.
/// </summary>
public static class PlayerPrefKeys
{
    public const string IS_DRAG_MODE = "Is Drag Mode";
    public const string HIGHSCORE = "High Score";
}

/// <summary>
/// The one member that menu and game event arguments share is their event name.
/// </summary>
public interface IFBArgs
{
    string EventName { get; set; }
}
