/*
 * Holds the overlay's references and shows the laser's distance as text.
 */
using UnityEngine;

public class OverlayManager : MonoBehaviour
{
    public ScoreBoardManager scoreBoardManager;
    public MenuManager menuManager;
    public Camera Camera;

    public GameObject laserDistanceContainer;
    public TMPro.TextMeshProUGUI laserDistanceVal;

    public void UpdateLaserDistance(float laserDistance)
    {
        if (laserDistance < 0)
        {
            laserDistance = 0;
        }
        // Negative values show as 0.00 and other values are rounded to two places, so 3.14159
        // shows as "3.14".
        laserDistanceVal.text = string.Format("{0:0.00}", laserDistance);
    }
}
