/*
 * Animates a light: it drifts around its starting rotation and fades its intensity between 0 and
 * 5. Start stores the base rotation and begins the endless drift. SetActive sets a target
 * intensity and starts FadeLight only if none is running, and that one coroutine follows target
 * changes until the light reaches the latest target.
 */
using System.Collections;
using UnityEngine;

public class PlayerSpotlight : MonoBehaviour
{
    private bool moving = false;
    private float lightIntensity = 0;
    private bool fadingLight = false;

    private Quaternion BaseRotation { get; set; }
    
    private float movingDistance = 1.5f;
    private float movementSpeed = 110;
    private float fadeSpeed = 40;
    Light Spotlight { get; set; }

    private void Start()
    {
        Spotlight = GetComponent<Light>();
        BaseRotation = transform.localRotation;
        StartCoroutine(MoveAround());
    }

    public void SetActive(bool activated)
    {
        // A fade already running reads lightIntensity on every step, so changing the target
        // mid-fade redirects it. At 40 per second a full 0 to 5 fade takes 0.125 seconds.
        lightIntensity = activated ? 5 : 0;
        if (!fadingLight)
        {
            fadingLight = true;
            StartCoroutine(FadeLight());
        }
    }

    private IEnumerator FadeLight()
    {
        while (Mathf.Abs(Spotlight.intensity - lightIntensity) > 0.01f)
        {
            Spotlight.intensity = Mathf.MoveTowards(Spotlight.intensity, lightIntensity, fadeSpeed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        Spotlight.intensity = lightIntensity;
        fadingLight = false;
    }

    private IEnumerator MoveAround()
    {
        moving = true;
        Quaternion destination = GetRandomDestination();
        while (moving)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, destination, movementSpeed * Time.deltaTime);

            // Once the light is within 0.1 degrees of its target it picks a new one, so the drift
            // never settles.
            if (Quaternion.Angle(transform.localRotation, destination) < 0.1f)
            {
                destination = GetRandomDestination();
            }

            yield return new WaitForFixedUpdate();
        }
    }

    private Quaternion GetRandomDestination()
    {
        // Yaw and roll each vary within ±1.5 degrees. The offset is applied on the left of
        // BaseRotation, so it acts in the parent's space.
        Quaternion rotationAmount = Quaternion.Euler(0, Random.Range(-movingDistance, movingDistance), Random.Range(-movingDistance, movingDistance));
        return rotationAmount * BaseRotation;
    }
}
