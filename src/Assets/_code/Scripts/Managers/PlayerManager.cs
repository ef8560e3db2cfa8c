/*
 * Drives the player ball. It turns the ball from pointer input, keeps it on the pillar's axis,
 * reports depth and lowest-floor events, and handles levels and death. ResetPlayer returns
 * everything to level 0. LowerLevel moves along the parallel playerLevels, playerWeights and
 * cameraLevels lists and eases the camera back. Die sets Alive to false, which sends GAME_OVER and
 * makes the body kinematic. It then spins the camera until the next reset, and after the explosion
 * it sends STOP_LASER and OPEN_GAME_OVER.
 */
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public Rigidbody RBody { get; private set; }
    public ControlMode ControlMode { get; set; }
    public float previousMousePos { get; set; } = 0;
    public float LowestFloorHeight { get; set; } = 0;
    public float PlayerLevel { get; set; }
    public float BaseBreakingVelocity => -10;
    public float BreakingVelocity { get; set; }
    public bool Dying { get; private set; }
    public int PlayerLevelIndex { get; private set; }

    public GameObject Pillar;
    public MeshRenderer Ball;
    public Transform CameraHolder;
    public Camera BallCamera;
    public ParticleSystem Explosion;
    public ParticleSystem Trail;
    public PlayerSpotlight Spotlight;

    private float maxPower = 0.7f;
    private float touchSpeed = 500;
    private float deathTime = 1;
    private bool MovingCamera { get; set; }
    private bool Awakened { get; set; } = false;

    private Vector3 cameraDestination = Vector3.zero;
    private Vector2 _activeDepth;
    /// <summary>
    /// These three lists are read at the same PlayerLevelIndex, so they must keep the same length
    /// and order.
    /// </summary>
    List<float> playerWeights = new List<float>() { 0.2f, 0.4f, 0.6f, 0.8f };
    List<float> playerLevels = new List<float>() { -60, -140, -270, -425 };
    List<float> cameraLevels = new List<float>() { -15, -18, -22, -30 };
    
    private Vector2 ActiveDepth
    {
        get => _activeDepth;
        set
        {
            // UPDATE_DEPTH is sent only when the value changes, not on every frame.
            if (_activeDepth != value)
            {
                EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.UPDATE_DEPTH, Position = value });
                _activeDepth = value;
            }
        }
    }
    public bool Alive
    {
        get => _alive;
        private set
        {
            // RBody and trail_Emission are assigned in Awake, so this guard keeps the setter from
            // touching them earlier.
            if (Awakened)
            {
                RBody.isKinematic = !value;
                trail_Emission.enabled = value;
            }
            // Each set to false sends GAME_OVER. Die changes Alive only while it is true, so a
            // death sends the event once.
            if (!value)
            {
                Spotlight.SetActive(false);
                EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.GAME_OVER });
            }
            _alive = value;
        }
    }
    private bool _alive = true;

    private ParticleSystem.EmissionModule explosion_Emission;
    private ParticleSystem.EmissionModule trail_Emission;

    private void Awake()
    {
        RBody = GetComponent<Rigidbody>();
        trail_Emission = Trail.emission;
        explosion_Emission = Explosion.emission;

        Awakened = true;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == Tag.HOLE)
        {
            Vector3 pos = Vector3.zero;
            // While the ball is inside a hole's trigger it turns toward the hole's yaw at 20
            // degrees per second, and the other angles are set to zero.
            pos.y = Mathf.MoveTowardsAngle(transform.eulerAngles.y, other.transform.eulerAngles.y, 20 * Time.deltaTime);
            transform.eulerAngles = pos;
        }
    }

    public void SetDrag(float amount)
    {
        RBody.angularDrag = amount;
    }

    public void ApplyMovement(Vector3 mousePosition, Vector3 halfScreen)
    {
        switch (ControlMode)
        {
            case ControlMode.Touch:
                RBody.angularVelocity = Vector3.zero;
                // A press on the right half of the screen turns the ball one way and the left half
                // the other way. The rate is 500 × 0.7 = 350 degrees per second.
                int direction = mousePosition.x > halfScreen.x ? -1 : 1;
                transform.eulerAngles += new Vector3(0, touchSpeed * direction * maxPower * Time.deltaTime) ;
                break;
            case ControlMode.Drag:
                // previousMousePos must hold the pointer's x from the previous call, or from the
                // start of the drag. Otherwise the first call turns the ball by the whole gap from
                // the stale value.
                float delta = previousMousePos - mousePosition.x;
                // The turn is scaled to screen width. At 1920 pixels the factor is 0.5625, so a
                // 100 pixel move to the right gives 100 × 0.018 × 0.5625 ≈ 1.01, which is then
                // multiplied by deltaTime.
                float valueToSetAt1920 = 1080.0f / Screen.width;
                transform.eulerAngles += new Vector3(0, delta * -0.018f * valueToSetAt1920 * Time.deltaTime);
                previousMousePos = mousePosition.x;
                break;
            default:
                break;
        }
    }

    private void LateUpdate()
    {
        // The Vector3 position converts to a Vector2, which drops z, so only changes in x and y
        // count as a new depth.
        ActiveDepth = Pillar.transform.position;
        // Only local height and yaw are kept, which holds the ball on the pillar's axis whatever
        // the physics pushed it to.
        transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

        // The spotlight lights while the ball falls faster than the breaking speed. With the base
        // value of -10, a y velocity of -12 lights it.
        Spotlight.SetActive(RBody.velocity.y < BreakingVelocity);

        // This fires on every frame while the pillar is above LowestFloorHeight, not once.
        if (Pillar.transform.position.y > LowestFloorHeight)
        {
            EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.NEW_LOWEST_FLOOR });
        }
    }

    public void ResetPlayer(Vector3 position)
    {
        PlayerLevelIndex = 0;
        PlayerLevel = playerLevels[0];
        RBody.mass = playerWeights[0];
        BallCamera.transform.localPosition = new Vector3(0, 0, cameraLevels[0]);
        transform.eulerAngles = Vector3.zero;
        // The ball starts offset by 3 on each axis from the given position. LateUpdate then moves
        // it back onto the axis in local space.
        transform.position = position + Vector3.one * 3;
        BreakingVelocity = BaseBreakingVelocity;
        CameraHolder.localEulerAngles = Vector3.zero;
        Ball.enabled = true;
        MovingCamera = false;
        // Setting Alive to true also ends DeathSpin's loop, which puts CameraHolder back to zero
        // rotation.
        Alive = true;
        Trail.Clear();
        Explosion.Clear();
    }

    public void LowerLevel()
    {
        // With four levels the index stops at 3, and further calls do nothing.
        if (playerLevels.Count > PlayerLevelIndex + 1)
        {
            PlayerLevelIndex++;
            PlayerLevel = playerLevels[PlayerLevelIndex];
            RBody.mass = playerWeights[PlayerLevelIndex];
            cameraDestination = new Vector3(BallCamera.transform.localPosition.x, BallCamera.transform.localPosition.y, cameraLevels[PlayerLevelIndex]);
            if (!MovingCamera)
            {
                // A camera move that is already running reads cameraDestination on each step, so
                // it picks up the new target and a second coroutine is not needed.
                StartCoroutine(MoveCamera());
            }
        }
    }

    private IEnumerator MoveCamera()
    {
        MovingCamera = true;
        float balldist = Vector3.Distance(BallCamera.transform.localPosition, cameraDestination);
        while (balldist > 0.005f)
        {
            // The camera moves 2 units per second toward its target and stops once it is within
            // 0.005.
            float step = 2f * Time.deltaTime;
            BallCamera.transform.localPosition = Vector3.MoveTowards(BallCamera.transform.localPosition, cameraDestination, step);
            balldist = Vector3.Distance(BallCamera.transform.localPosition, cameraDestination);
            yield return new WaitForFixedUpdate();
        }
        MovingCamera = false;
    }

    public void Die()
    {
        if (Alive)
        {
            Alive = false;
            StartCoroutine(DeathSpin());
            if (!Dying)
                StartCoroutine(DeathAnim());
        }
    }

    private IEnumerator DeathSpin()
    {
        while (!Alive)
        {
            yield return new WaitForFixedUpdate();
            // The camera turns 1 degree per physics step until ResetPlayer sets Alive back to
            // true.
            CameraHolder.eulerAngles += new Vector3(0, 1, 0);
        }
        CameraHolder.eulerAngles = Vector3.zero;
    }

    private IEnumerator DeathAnim()
    {
        Dying = true;
        Ball.enabled = false;
        explosion_Emission.enabled = true;

        // The explosion plays for deathTime seconds and then fades for 0.75 seconds before the
        // game over menu opens.
        yield return new WaitForSeconds(deathTime);

        explosion_Emission.enabled = false;
        yield return new WaitForSeconds(0.75f);
        Dying = false;
        EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.STOP_LASER });
        EventManager.Instance.DispatchMenuEvent(this, new MenuEventArgs { EventName = MenuEvent.OPEN_GAME_OVER });

    }
}
