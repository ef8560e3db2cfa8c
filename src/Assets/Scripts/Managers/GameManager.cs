/*
 * Top-level component that owns the managers, turns mouse button state into PLAYER_INPUT events
 * each frame, and stores the game state. The order in Start matters. The state becomes Game before
 * the event managers exist. Next, the event managers subscribe. Then NEW_GAME builds the level,
 * and the saved control mode and high score are applied.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    // =Attributes=
    public OverlayManager overlayManager;
    public PlayerManager playerManager;
    public FloorManager floorManager;
    public LaserController Laser;

    private GameEventManager gameEventManager;
    private MenuEventManager menuEventManager;

    // =Properties=

    private StaticData.State _state;
    /// <summary>
    /// STATE_CHANGED is dispatched before the field is updated, so handlers must read the state
    /// from the event args rather than from State.
    /// </summary>
    public StaticData.State State { get { return _state; } set { EventManager.Instance.DispatchMenuEvent(this, new MenuEventArgs() { EventName = MenuEvent.STATE_CHANGED, State = value }); _state = value; } }
    public Vector3 HalfScreen { get; set; }

    // =Methods=
    private void Start()
    {
        HalfScreen = overlayManager.Camera.ViewportToScreenPoint(new Vector3(Screen.width, Screen.height)) / 2f;
        // This first STATE_CHANGED is sent before MenuEventManager subscribes, so that class does
        // not react to it.
        State = StaticData.State.Game;
        EventManager.Instance.Setup();
        gameEventManager = new GameEventManager(this);
        menuEventManager = new MenuEventManager(this);
        EventManager.Instance.DispatchMenuEvent(this, new MenuEventArgs() { EventName = MenuEvent.NEW_GAME });
        EventManager.Instance.DispatchMenuEvent(this, new MenuEventArgs() { EventName = (PlayerPrefs.GetInt(PlayerPrefKeys.IS_DRAG_MODE) == 1) ? MenuEvent.SET_DRAG_MODE : MenuEvent.SET_TOUCH_MODE });
        overlayManager.scoreBoardManager.SetScore(ScoreType.Highscore, PlayerPrefs.GetInt(PlayerPrefKeys.HIGHSCORE));
    }

    private void Update()
    {
        StaticData.InputType inputType = StaticData.InputType.NOT_SET;
        // Only one input type is reported per frame: a press takes priority over a hold, and a
        // hold over a release.
        if (Input.GetMouseButtonDown(0))
        {
            inputType = StaticData.InputType.MouseDown;
        }
        else if (Input.GetMouseButton(0))
        {
            inputType = StaticData.InputType.Mouse;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            inputType = StaticData.InputType.MouseUp;
        }

        // Frames with no button activity send nothing.
        if (inputType != StaticData.InputType.NOT_SET)
        {
            Vector3 mousePos = overlayManager.Camera.ViewportToScreenPoint(Input.mousePosition);

            mousePos.x *= Screen.width / overlayManager.Camera.pixelWidth;
            mousePos.y *= Screen.height / overlayManager.Camera.pixelHeight;

            EventManager.Instance.DispatchGameEvent(this, new GameEventArgs() { EventName = GameEvent.PLAYER_INPUT, InputType = inputType, Position = mousePos });
        }
    }
}
