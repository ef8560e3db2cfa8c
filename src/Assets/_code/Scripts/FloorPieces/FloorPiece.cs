/*
 * Controls one slice of a floor ring, from placement through breaking to handing the piece back.
 * Setup parents and rotates the piece, colours it green when it can be clicked, shows the mesh
 * again, hides the hole and adopts the given FloorComponents. A click on a pressable piece sends
 * PIECE_CLICKED. A collision faster than BallVelocityBreaker calls Break. Break runs Explode,
 * which hides the mesh and collider, shows the hole, plays the burst and then sends RETURN_FLOOR
 * so the piece can be reused.
 */
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorPiece : MonoBehaviour
{

    public GameObject HolePiece;
    public Color defaultColor;

    public ParticleSystem Explosion;
    private MeshCollider mCollider;
    private MeshRenderer mRenderer;

    private bool _canBePressed;

    private ParticleSystem.EmissionModule explosion_Emission;
    private ParticleSystem.MainModule explosion_Main;
    private float _burstTime { get; set; }

    private List<FloorComponent> floorComponents = new List<FloorComponent>();

    public float BallVelocityBreaker { get; set; }

    private void Awake()
    {
        // The emission and main modules are handles into the particle system, so later changes to
        // them act on Explosion directly.
        explosion_Emission = Explosion.emission;
        explosion_Main = Explosion.main;

        mCollider = GetComponent<MeshCollider>();
        mRenderer = GetComponent<MeshRenderer>();
    }

    public void Setup(Transform parent, float rotation, bool canBePressed, List<FloorComponent> components)
    {
        transform.SetParent(parent);
        transform.localEulerAngles = new Vector3(0, rotation, 0);
        transform.localPosition = Vector3.zero;
        _canBePressed = canBePressed;

        HolePiece.SetActive(false);

        // Pressable pieces are green, and the explosion's particles use the same colour as the
        // mesh.
        Color color = canBePressed ? Color.green : defaultColor;

        if (mCollider)
        {
            mCollider.enabled = true;
        }
        if (mRenderer)
        {
            mRenderer.enabled = true;
            mRenderer.material.color = color;
        }
        explosion_Main.startColor = color;

        floorComponents = components;

        // Each component is snapped to the piece's origin with identity scale and rotation, so it
        // takes the piece's placement.
        foreach (FloorComponent component in components)
        {
            component.transform.SetParent(this.transform);
            component.transform.localScale = Vector3.one;
            component.transform.localPosition = Vector3.zero;
            component.transform.localEulerAngles = Vector3.zero;
        }
    }


    public bool IsActive()
    {
        if (mCollider)
        {
            return mCollider.enabled;
        }
        return false;
    }

    public void OnMouseDown()
    {
        if (_canBePressed)
        {
            EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.PIECE_CLICKED, FloorPiece = this});
        }

    }

    public void Break()
    {
        // The renderer is disabled during Explode, so a piece that is already broken does not
        // start a second explosion.
        if (mRenderer.enabled)
        {
            StartCoroutine(Explode(true));
        }
    }

    private IEnumerator Explode(bool hardReturn = false)
    {
        HolePiece.SetActive(true);

        if (mCollider)
        {
            mCollider.enabled = false;
        }
        if (mRenderer)
        {
            mRenderer.enabled = false;
        }
        explosion_Emission.enabled = true;

        yield return new WaitForSeconds(_burstTime);
        
        explosion_Emission.enabled = false;

        // After the burst stops there is a 1.5 second pause before the piece is returned, which
        // gives the particles time to fade.
        yield return new WaitForSeconds(1.5f);
        EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { FloorPiece = this, EventName = GameEvent.RETURN_FLOOR });
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Falling speed is negative, so only an impact below the threshold breaks the piece. For
        // example, with a threshold of -10, a relative y of -12 breaks it and -8 does not.
        if(collision.relativeVelocity.y < BallVelocityBreaker)
        {
            Break();
            // The hitting rigidbody gets a force four times its relative y speed.
            collision.rigidbody.AddForce(new Vector3(0, collision.relativeVelocity.y* 4));
        }
    }
}
