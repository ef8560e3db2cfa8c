/*
 * Moves its object straight down at a speed chosen by player level, but only between StartMoving
 * and StopMoving or ResetLaser. On each frame that it moves, it dispatches the laser's height
 * above PlayerDepth as an UPDATE_LASER_DISTANCE event.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserController : MonoBehaviour
{
    // =Attributes=
    private List<float> levelSpeeds = new List<float>() { 2f, 3f, 4f, 5f };
    private float _speed;
    private bool _moving;

    // =Properties=
    public float PlayerDepth { get; set; }

    // =Methods=
    public void ResetLaser(Vector3 position)
    {
        transform.position = position;
        _moving = false;
        SetSpeed(0);
    }

    public void StartMoving()
    {
        _moving = true;
    }

    public void StopMoving()
    {
        _moving = false;
    }

    public void SetSpeed(int levelIndex)
    {
        // levelIndex 0 to 3 gives 2 to 5 units a second. Any other index throws
        // ArgumentOutOfRangeException.
        _speed = levelSpeeds[levelIndex];
    }

    private void Update()
    {
        if (!_moving) return;

        // At level 1, with a deltaTime of 0.02, the laser drops 3 × 0.02 = 0.06 units a frame.
        transform.position -= new Vector3(0, _speed * Time.deltaTime);
        // For example, a laser at y 10 with PlayerDepth 4 sends 6. The value turns negative once
        // the laser passes below PlayerDepth.
        EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.UPDATE_LASER_DISTANCE, Score = transform.position.y - PlayerDepth });
    }
}
