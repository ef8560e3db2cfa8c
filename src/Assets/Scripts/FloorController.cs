/*
 * Holds one floor ring. FloorManager hands it pooled floor pieces, hole pieces and per-piece
 * component rows through Setup, which positions the floor and turns each piece by its rotation.
 * ClearPieces deactivates everything and empties all three lists, so the manager must copy those
 * lists into its pools before calling it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorController : MonoBehaviour
{
    public List<FloorPiece> FloorPieces;
    public List<GameObject> HolePieces;
    public List<List<FloorComponent>> FloorComponents;

    /// <summary>
    /// rotations holds one angle per floor piece, followed by one per hole piece. The first
    /// floorPieces.Count entries go to floor pieces and the rest go to holes, so rotations must be
    /// at least as long as floorPieces, and holePieces must cover the remainder.
    /// </summary>
    public void Setup(List<FloorPiece> floorPieces, List<float> rotations, Vector3 localPosition, float ballVelocityBreaker, List<List<FloorComponent>> floorComponents, List<GameObject> holePieces = null)
    {
        FloorPieces = floorPieces;
        HolePieces = holePieces ?? new List<GameObject>();
        FloorComponents = floorComponents;

        transform.localPosition = localPosition;

        for (int i = 0; i < floorPieces.Count; i++)
        {
            // When there are fewer component rows than pieces, the extra pieces get an empty
            // component list.
            List<FloorComponent> floorComponentRow = (floorComponents.Count > i) ? floorComponents[i] : new List<FloorComponent>();
            // The flag is true only for piece 0, and only when no hole pieces were passed, as with
            // the starter floor.
            floorPieces[i].Setup(transform, rotations[i], holePieces == null && i == 0, floorComponentRow);
            floorPieces[i].BallVelocityBreaker = ballVelocityBreaker;
        }

        if (holePieces != null)
        {
            for (int i = 0; i < (rotations.Count - floorPieces.Count); i++)
            {
                holePieces[i].transform.SetParent(transform);
                holePieces[i].transform.localPosition = Vector3.zero;
                holePieces[i].transform.localEulerAngles = new Vector3(0, rotations[i + floorPieces.Count], 0);
            }
        }
    }

    public void ClearPieces()
    {
        foreach (FloorPiece fp in FloorPieces)
        {
            fp.gameObject.SetActive(false);
        }
        foreach (GameObject hp in HolePieces)
        {
            hp.SetActive(false);
        }
        foreach(List<FloorComponent> rows in FloorComponents)
        {
            foreach(FloorComponent fc in rows)
            {
                fc.gameObject.SetActive(false);
            }
        }
        FloorComponents.Clear();
        FloorPieces.Clear();
        HolePieces.Clear();
    }
}
