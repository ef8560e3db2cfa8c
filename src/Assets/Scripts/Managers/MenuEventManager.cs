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
            case "StateChanged":
                switch (args.State)
                {
                    case StaticData.State.Game:
                        Time.timeScale = 1;
                        break;
                    case StaticData.State.Menu:
                        if (_menuManager.ActivePage.PageType != StaticData.MenuPageType.Game_Over)
                        {
                            Time.timeScale = 0;
                        }
                        break;
                }
                break;
            case "OpenMenu":
                _menuManager.OpenPage(StaticData.MenuPageType.Main);
                _manager.State = StaticData.State.Menu;
                break;
            case "CloseMenu":
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
            case "OpenGameOver":
                _menuManager.OpenPage(StaticData.MenuPageType.Game_Over);
                _manager.State = StaticData.State.Menu;
                break;
            case "OpenHistory":
                _menuManager.OpenPage(StaticData.MenuPageType.History);
                break;
            case "OpenSettings":
                _menuManager.OpenPage(StaticData.MenuPageType.Settings);
                break;
            case "OpenSound":
                _menuManager.OpenPage(StaticData.MenuPageType.Sound);
                break;
            case "OpenControls":
                _menuManager.OpenPage(StaticData.MenuPageType.Controls);
                break;
            case "NewGame":
                _menuManager.ReturnToGame();
                if (!_playerManager.Dying)
                {
                    _manager.Laser.ResetLaser(_manager.transform.position + new Vector3(0, 8f, 0));
                    _floorManager.ClearFloors();
                    _floorManager.AddStarterFloor(18f, -10);
                    _playerManager.ResetPlayer(_manager.transform.position);
                }
                _manager.State = StaticData.State.Game;
                break;
            case "EndApp":
                Application.Quit();
                break;
            case "SetTouchMode":
                _menuManager.ShowcaseButtons(args.EventName);
                _playerManager.ControlMode = StaticData.ControlMode.Touch;
                PlayerPrefs.SetInt("Is Drag Mode", 0);
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
            case "SetDragMode":
                _menuManager.ShowcaseButtons(args.EventName);
                _playerManager.ControlMode = StaticData.ControlMode.Drag;
                PlayerPrefs.SetInt("Is Drag Mode", 1);
                _menuManager.ReturnToGame();
                _manager.State = StaticData.State.Game;
                break;
        }
    }
}
