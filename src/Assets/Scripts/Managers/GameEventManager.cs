/*
 * Routes game events from EventManager to the player, floor, overlay and laser objects held by
 * GameManager. It subscribes in its constructor and drops every event while the game state is not
 * Game. Its NEW_LOWEST_FLOOR case drives floor generation by calling FloorManager.AddFloor
 * repeatedly. The AddingFloors flag makes it ignore the NEW_LOWEST_FLOOR events that those calls
 * raise themselves.
 */
using UnityEngine;
using System;

public class GameEventManager
{
    // =Attributes=
    private GameManager _manager;
    private PlayerManager _playerManager;
    private FloorManager _floorManager;
    private OverlayManager _overlayManager;

    // =Constructors=
    public GameEventManager(GameManager manager)
    {
        // The player, floor and overlay references are read once here, so GameManager must have
        // them assigned before this constructor runs.
        _manager = manager;
        _playerManager = manager.playerManager;
        _floorManager = manager.floorManager;
        _overlayManager = manager.overlayManager;
        EventManager.Instance.GameEvent += OnGameEvent;
    }

    // =Methods=
    private void OnGameEvent(System.Object sender, System.EventArgs e)
    {
        if (_manager.State != StaticData.State.Game) return;

        GameEventArgs args = e as GameEventArgs;

        switch (args.EventName)
        {
            case GameEvent.PLAYER_INPUT:
                if (_playerManager.Alive)
                {
                    switch (args.InputType)
                    {
                        case StaticData.InputType.Mouse:
                            _playerManager.ApplyMovement(args.Position, _manager.HalfScreen);
                            break;
                        case StaticData.InputType.MouseDown:
                            // Mouse down stores the x position for later movement and sets drag 2;
                            // mouse up sets drag 20.
                            _playerManager.previousMousePos = args.Position.x;
                            _playerManager.SetDrag(2);
                            break;
                        case StaticData.InputType.MouseOver:
                            break;
                        case StaticData.InputType.MouseUp:
                            _playerManager.SetDrag(20);
                            break;
                    }
                }

                break;
            case GameEvent.NEW_LOWEST_FLOOR:
                // AddFloor raises this same event, so the flag makes those nested dispatches
                // return at once.
                if (_floorManager.AddingFloors) return;
                _floorManager.AddingFloors = true;

                // Falls back to the current lowest floor when the event carries none.
                FloorController floorController = args.Floor ?? _floorManager.LowestFloor;

                // Adds floors until the lowest one sits at least 18 units below the pillar.
                // Example: with the pillar at y 0 and the floor at 0, -18 < 0, so floors are added
                // until one is at -18 or lower. Integer Random.Range excludes its upper bound, so
                // each floor gets 6 or 7 pieces.
                while (_playerManager.Pillar.transform.position.y - 18f < floorController.transform.position.y)
                {
                    floorController = _floorManager.AddFloor(_playerManager.PlayerLevelIndex, floorController, UnityEngine.Random.Range(6, 8), _playerManager.BaseBreakingVelocity);
                }

                _playerManager.LowestFloorHeight = floorController.transform.position.y;

                _floorManager.AddingFloors = false;
                break;
            case GameEvent.UPDATE_LASER_DISTANCE:
                _overlayManager.UpdateLaserDistance(args.Score);

                // A negative laser distance kills the player.
                if (args.Score < 0)
                {
                    _playerManager.Die();
                }

                break;
            case GameEvent.KILL_PLAYER:
                _playerManager.Die();
                break;
            case GameEvent.UPDATE_DEPTH:
                // Dropping below the current level threshold advances the level and sets the laser
                // speed for the new index.
                if (_playerManager.PlayerLevel > args.Position.y)
                {
                    _playerManager.LowerLevel();
                    _manager.Laser.SetSpeed(_playerManager.PlayerLevelIndex);
                }

                // Depth counts whole units below 0: y -12.3 floors to -13, giving a depth of 13.
                int depth = -Mathf.FloorToInt(args.Position.y);

                // The high score is saved only when it is exceeded; the scoreboard shows the depth
                // either way.
                if (depth > _overlayManager.scoreBoardManager.HighScore)
                {
                    PlayerPrefs.SetInt(PlayerPrefKeys.HIGHSCORE, depth);
                }

                _overlayManager.scoreBoardManager.UpdateScore(depth);
                _manager.Laser.PlayerDepth = _playerManager.Ball.transform.position.y;
                break;
            case GameEvent.RETURN_FLOOR:
                _floorManager.ReturnFloorPiece(args.FloorPiece);
                break;
            case GameEvent.STOP_LASER:
                _manager.Laser.StopMoving();
                break;
            case GameEvent.PIECE_CLICKED:
                _floorManager.BreakFloorPiece(args.FloorPiece);
                _manager.Laser.StartMoving();
                break;

        }
    }
}
