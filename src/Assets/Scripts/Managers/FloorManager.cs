/*
 * Builds, recycles and tracks the stack of floors the player falls through. AddFloor draws a
 * floor, floor pieces, hole pieces and at most one component from pools, instantiating prefabs
 * when a pool runs short. It places the new floor below the previous one and makes it the lowest
 * floor. Setting LowestFloor raises NEW_LOWEST_FLOOR, which GameEventManager answers by calling
 * AddFloor again until the floors reach far enough down. ReturnFloors then sends floors far above
 * the lowest back to the pools. AddStarterFloor must run before AddFloor because it stores the
 * pillar height that ReturnFloors uses.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class FloorManager : MonoBehaviour
{
    /// <summary>
    /// Pools of inactive objects waiting for reuse. The Get methods take from the front, and the
    /// Return methods append to the end.
    /// </summary>
    private List<FloorPiece> _floorPieces = new List<FloorPiece>();
    private List<GameObject> _holePieces = new List<GameObject>();
    private List<FloorController> _floors = new List<FloorController>();
    /// <summary>
    /// Only Electricity components are pooled, since that is the only component type
    /// GetFloorComponents creates.
    /// </summary>
    private List<FloorComponent> _electricityComponents = new List<FloorComponent>();

    public FloorController FloorPrefab;
    public FloorPiece FloorPiecePrefab;
    public GameObject HolePiecePrefab;

    [SerializeField]
    public List<FloorInfo> floorInfo;
    public List<FloorComponent> FloorComponentPrefabs;

    // =Attributes=
    private float _pillarMidHeight;
    /// <summary>
    /// Extra margin in world units, added to the removal distance in ReturnFloors.
    /// </summary>
    private float floorCushion = 5f;

    // =Properties=
    public List<FloorController> ActiveFloors { get; private set; }
    public bool AddingFloors { get; set; }
    /// <summary>
    /// Every assignment stores the floor, then raises NEW_LOWEST_FLOOR through EventManager.
    /// </summary>
    public FloorController LowestFloor { get { return _lowestFloor; } private set { _lowestFloor = value; EventManager.Instance.DispatchGameEvent(this, new GameEventArgs() { EventName = GameEvent.NEW_LOWEST_FLOOR, Floor = value }); } }

    // =Backing Fields=
    private FloorController _lowestFloor { get; set; }

    private FloorManager()
    {
        AddingFloors = false;
        ActiveFloors = new List<FloorController>();
    }

    /// <summary>
    /// Detaches a single piece from whichever active floor lists it and parks it, inactive, in the
    /// pool. Its floor stays active.
    /// </summary>
    public void ReturnFloorPiece(FloorPiece floorPiece)
    {
        for (int i = 0; i < ActiveFloors.Count; i++)
        {
            if (ActiveFloors[i].FloorPieces.Contains(floorPiece))
            {
                ActiveFloors[i].FloorPieces.Remove(floorPiece);
            }
        }

        floorPiece.gameObject.SetActive(false);
        _floorPieces.Add(floorPiece);
    }

    public FloorController AddFloor(int floorDistanceIndex, FloorController previousFloor, int floorPieceCount, float ballVelocityBreaker)
    {

        // Get a new floor and the needed floor pieces
        List<FloorPiece> floorPieces = GetFloorPieces(floorPieceCount);
        // Rotation slots not used by floor pieces become holes, one hole piece per leftover
        // rotation.
        List<GameObject> holePieces = GetHolePieces(StaticData.Data.FloorPieceRotations.Count - floorPieceCount);
        FloorController newFloor = GetFloor();
        ActiveFloors.Add(newFloor);

        // Shuffle the already randomzied rotations around so the floor pieces aren't always in the same rotation
        List<float> rotations = new List<float>(StaticData.Data.FloorPieceRotations);
        // Shuffling a copy leaves the shared FloorPieceRotations order untouched for later floors
        // and for the starter floor.
        StaticData.Data.Shuffle(rotations);

        // Only y is set; x and z are 0. Example: a previous floor at y -20 with FloorDistance 12
        // for this level puts the new floor at -32.
        Vector3 floorPosition = new Vector3(0, previousFloor.transform.position.y - floorInfo[floorDistanceIndex].FloorDistance);

        //Get components and setup the floor
        newFloor.Setup(floorPieces, rotations, floorPosition, ballVelocityBreaker, GetFloorComponents(floorPieceCount, floorDistanceIndex), holePieces);

        // LowestFloor is set after Setup, so NEW_LOWEST_FLOOR handlers see the floor already in
        // place. ReturnFloors then measures distances from it.
        LowestFloor = newFloor;
        ReturnFloors();
        return newFloor;
    }

    private List<List<FloorComponent>> GetFloorComponents(int floorPieceCount, int floorIndex)
    {
        List<List<FloorComponent>> floorComponents = new List<List<FloorComponent>>();
        // Every row starts as an empty list, so pieces that get no component have nothing.
        floorComponents.AddRange(Enumerable.Repeat(new List<FloorComponent>(), floorPieceCount));

        Dictionary<ComponentType, int> possibleComponents = floorInfo[floorIndex].GetComponentWeights();

        // Weighted pick: randomNum falls in [0, sum), and each weight is subtracted in dictionary
        // order until the value goes below zero. Example: weights NO_COMPONENT 3 and Electricity 1
        // give a sum of 4. Values 0 to 2 go negative on the first weight, and only 3 reaches -1 on
        // Electricity, so electricity is chosen one time in four.
        int weightRange = possibleComponents.Values.Sum();
        int randomNum = UnityEngine.Random.Range(0, weightRange);
        foreach (KeyValuePair<ComponentType, int> component in possibleComponents)
        {
            randomNum -= component.Value;
            if(randomNum < 0)
            {
                switch (component.Key)
                {
                    case ComponentType.NO_COMPONENT:
                        break;
                    case ComponentType.Electricity:
                        // The chosen component replaces the row of one random piece, so a floor
                        // gets at most one electricity component.
                        floorComponents[UnityEngine.Random.Range(0, floorPieceCount)] = new List<FloorComponent>() { GetElectricity() };
                        break;
                    // Slime and any other type add nothing.
                    case ComponentType.Slime:
                        break;
                    default:
                        break;
                }
                break;
            }
        }


        return floorComponents;
    }

    /// <summary>
    /// Reuses the first pooled electricity component, or instantiates the prefab whose type is
    /// Electricity, then activates it.
    /// </summary>
    private FloorComponent GetElectricity()
    {
        FloorComponent component;
        if(_electricityComponents.Count > 0)
        {
            component = _electricityComponents.First();
            _electricityComponents.RemoveAt(0);
        } else
        {
            component = Instantiate(FloorComponentPrefabs.Find((FloorComponent comp) => comp.type == ComponentType.Electricity));
        }

        component.gameObject.SetActive(true);
        return component;
    }

    public void BreakFloorPiece(FloorPiece floorPiece)
    {
        if (floorPiece != null) floorPiece.Break();
    }

    /// <summary>
    /// Returns every active floor to the pools. The list is cleared after the loop, because
    /// removing items inside the foreach would break the enumeration.
    /// </summary>
    public void ClearFloors()
    {
        foreach (FloorController floor in ActiveFloors)
        {
            ReturnFloor(floor);
        }
        ActiveFloors.Clear();
    }

    private void ReturnFloors()
    {
        // Walks backwards so RemoveAt does not shift floors that have not been checked yet.
        for (int i = ActiveFloors.Count - 1; i >= 0; i--)
        {
            FloorController floor = ActiveFloors[i];

            // A floor is recycled when it sits more than two pillar mid-heights plus the cushion
            // above the lowest floor. Example: a mid-height of 18 and a lowest floor at -50 give
            // -50 + 36 = -14, so any floor above y -9 is returned.
            if (LowestFloor.transform.position.y + (_pillarMidHeight * 2) < floor.transform.position.y - floorCushion)
            {
                // Return the floor's floorPieces to the lists and set them inactive
                ReturnFloor(floor);
                ActiveFloors.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Pieces, holes and electricity components are copied into the pools before ClearPieces runs,
    /// because ClearPieces empties the floor's lists. The floor itself is then pooled and
    /// deactivated.
    /// </summary>
    private void ReturnFloor(FloorController floor)
    {
        _floorPieces.AddRange(floor.FloorPieces);
        _holePieces.AddRange(floor.HolePieces);
        foreach(List<FloorComponent> components in floor.FloorComponents)
        {
            _electricityComponents.AddRange(components.Where((FloorComponent comp) => comp.type == ComponentType.Electricity));
        }
        
        _floors.Add(floor);
        floor.ClearPieces();
        floor.gameObject.SetActive(false);
    }

    public void AddStarterFloor(float pillarMidHeight, float ballVelocityBreaker)
    {
        // Stored first, because ReturnFloors, reached through AddFloor, reads it.
        _pillarMidHeight = pillarMidHeight;
        // The starter floor uses 8 pieces, the base rotations in unshuffled order, and no holes or
        // components.
        List<FloorPiece> floorPieces = GetFloorPieces(8);
        FloorController floor = GetFloor();
        ActiveFloors.Add(floor);

        // The floor is placed at the origin before LowestFloor is set, so the NEW_LOWEST_FLOOR
        // handler builds the floors below starting from y 0.
        floor.transform.position = Vector3.zero;
        LowestFloor = floor;
        floor.Setup(floorPieces, StaticData.Data.FloorPieceRotations, Vector3.zero, ballVelocityBreaker, new List<List<FloorComponent>>());

    }

    /// <summary>
    /// Reuses the first pooled floor after reactivating it, or instantiates a new one under this
    /// manager.
    /// </summary>
    private FloorController GetFloor()
    {
        FloorController floor = null;
        if(_floors.Count > 0)
        {
            floor = _floors.First();
            floor.gameObject.SetActive(true);

            _floors.RemoveAt(0);

            return floor;
        }



        floor = Instantiate(FloorPrefab);
        floor.transform.SetParent(transform);
        return floor;
    }

    private List<GameObject> GetHolePieces(int holePieceCount)
    {
        List<GameObject> pieces = new List<GameObject>();

        // Follows the same pool-then-instantiate rule as GetFloorPieces.
        int availablePieces = _holePieces.Count;
        if (holePieceCount > availablePieces)
        {
            pieces.AddRange(_holePieces);
            _holePieces.Clear();

            for (int i = 0; i < (holePieceCount - availablePieces); i++)
            {
                pieces.Add(Instantiate(HolePiecePrefab));
            }
        }
        else
        {
            pieces.AddRange(_holePieces.GetRange(0, holePieceCount));
            _holePieces.RemoveRange(0, holePieceCount);
        }

        pieces.ForEach((piece) => { piece.gameObject.SetActive(true); });
        return pieces;
    }

    private List<FloorPiece> GetFloorPieces(int floorPieceCount)
    {
        List<FloorPiece> pieces = new List<FloorPiece>();
        // Takes from the pool first and instantiates only the shortfall. Example: with 3 pooled
        // pieces, a request for 7 returns those 3 plus 4 new instances and empties the pool; a
        // request for 2 takes the first 2 and leaves 1.
        int availablePieces = _floorPieces.Count;
        if (floorPieceCount > availablePieces)
        {
            pieces.AddRange(_floorPieces);
            _floorPieces.Clear();

            for (int i = 0; i < (floorPieceCount - availablePieces); i++)
            {
                pieces.Add(Instantiate(FloorPiecePrefab));
            }
        }
        else
        {
            pieces.AddRange(_floorPieces.GetRange(0, floorPieceCount));
            _floorPieces.RemoveRange(0, floorPieceCount);
        }

        // Pooled pieces were deactivated when returned, so every piece handed out is activated
        // here.
        pieces.ForEach((piece) => { piece.gameObject.SetActive(true); });
        return pieces;
    }

}
