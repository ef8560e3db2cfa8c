/*
 * Handles menu events from EventManager: opening menu pages, starting a new game, switching
 * control modes and quitting. Unlike GameEventManager, it does not filter events by state. Several
 * cases end by assigning GameManager.State, which raises STATE_CHANGED and re-enters this handler
 * to set Time.timeScale.
 */
using UnityEngine;
using System;

public class MenuEventManager
{
    // =Attributes=
    private GameManager _manager;
    private MenuManager _menuManager;
    private PlayerManager _playerManager;
    private FloorManager _floorManager;

    // =Constructors=
    public MenuEventManager(GameManager manager)
    {
        _manager = manager;
        _menuManager = manager.overlayManager.menuManager;
        _playerManager = manager.playerManager;
        _floorManager = manager.floorManager;
        EventManager.Instance.MenuEvent += OnMenuEvent;
    }

    // =Methods=
    private void OnMenuEvent(System.Object sender, System.EventArgs e)
    {
        MenuEventArgs args = e as MenuEventArgs;

        switch (args.EventName)
        {
            case MenuEvent.STATE_CHANGED:
                switch (args.State)
                {
                    case StaticData.State.Game:
                        Time.timeScale = 1;
                        break;
                    case StaticData.State.Menu:
                        // Opening the menu pauses time, except on the game over page, where time
                        // keeps running.
                        if (_menuManager.ActivePage.PageType != StaticData.MenuPageType.Game_Over)
                        {
                            Time.timeScale = 0;
                        }
                        break;
                }
                break;
            case MenuEvent.OPEN_MENU:
                _menuManager.OpenPage(StaticData.MenuPageType.Main);
                _manager.State = StaticData.State.Menu;
                break;
            case MenuEvent.CLOSE_MENU:
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
            case MenuEvent.OPEN_GAME_OVER:
                // The page opens before the state changes, so the STATE_CHANGED check above
                // already sees Game_Over.
                _menuManager.OpenPage(StaticData.MenuPageType.Game_Over);
                _manager.State = StaticData.State.Menu;
                break;
            case MenuEvent.OPEN_HISTORY:
                // The history, settings, sound and controls pages switch the page without touching
                // the state or time scale.
                _menuManager.OpenPage(StaticData.MenuPageType.History);
                break;
            case MenuEvent.OPEN_SETTINGS:
                _menuManager.OpenPage(StaticData.MenuPageType.Settings);
                break;
            case MenuEvent.OPEN_SOUND:
                _menuManager.OpenPage(StaticData.MenuPageType.Sound);
                break;
            case MenuEvent.OPEN_CONTROLS:
                _menuManager.OpenPage(StaticData.MenuPageType.Controls);
                break;
            case MenuEvent.NEW_GAME:
                _menuManager.ReturnToGame();
                // The level is rebuilt only when the player is not dying. Floors are cleared
                // before the starter floor is added; adding it stores the pillar mid-height of 18
                // and triggers building the floors below.
                if (!_playerManager.Dying)
                {
                    _manager.Laser.ResetLaser(_manager.transform.position + new Vector3(0, 8f, 0));
                    _floorManager.ClearFloors();
                    _floorManager.AddStarterFloor(18f, _playerManager.BaseBreakingVelocity);
                    _playerManager.ResetPlayer(_manager.transform.position);
                }
                _manager.State = StaticData.State.Game;
                break;
            case MenuEvent.END_APPLICATION:
                Application.Quit();
                break;
            case MenuEvent.SET_TOUCH_MODE:
                _menuManager.ShowcaseButtons(args.EventName);
                _playerManager.ControlMode = StaticData.ControlMode.Touch;
                // The saved flag (0 for touch, 1 for drag) is read back in GameManager.Start to
                // choose the mode at launch.
                PlayerPrefs.SetInt(PlayerPrefKeys.IS_DRAG_MODE, 0);
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
            case MenuEvent.SET_DRAG_MODE:
                _menuManager.ShowcaseButtons(args.EventName);
                _playerManager.ControlMode = StaticData.ControlMode.Drag;
                PlayerPrefs.SetInt(PlayerPrefKeys.IS_DRAG_MODE, 1);
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
        }
    }
}
