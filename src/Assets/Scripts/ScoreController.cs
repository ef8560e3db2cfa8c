/*
 * Shows one score value in a text field, and can spin a gold star icon for as long as a flag stays
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ScoreController : MonoBehaviour
{
    // =Attributes=
    public TextMeshProUGUI scoreValue;
    public GameObject goldStar;
    public ScoreType type;
    private float _score;

    private float starSpinSpeed = 400f;

    //=Properties
    public float Score { get { return _score; } private set { scoreValue.SetText(value.ToString()); _score = value; } }
    private bool SpinningStar { get; set; }

    //=Methods=
    public void SetScore(int myScore)
    {
        Score = myScore;
    }

    /// <summary>
    /// Asking for a spin while one is running does nothing. Passing false, or true with no gold
    /// star assigned, clears the flag, so a running SpinStar stops after its current wait and hides
    /// the star.
    /// </summary>
    public void SetStarSpin(bool spin)
    {
        if (spin && goldStar != null)
        {
            if (!SpinningStar)
            {
                StartCoroutine(SpinStar());
            }
        }
        else
        {
            SpinningStar = false;
        }
    }


    private IEnumerator SpinStar()
    {
        SpinningStar = true;
        goldStar.SetActive(true);
        while (SpinningStar)
        {

            // Turns the star about z at 400 degrees per second, in the negative direction.
            goldStar.transform.localEulerAngles -= new Vector3(0, 0, starSpinSpeed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        goldStar.SetActive(false);
    }

}
