/*
 * Describes which hazard a floor slot can hold and how often each one appears. FloorInfo turns its
 * serialized weight list into a lookup by ComponentType. A FloorComponent on a floor piece reacts
 * to trigger contacts according to its type.
 */
using StaticData;
using UnityEngine;

public enum ComponentType
{
    NO_COMPONENT, Electricity, Slime
}

[System.Serializable]
public class FloorInfo
{
    [SerializeField] public System.Collections.Generic.List<ComponentWeight> ComponentWeights;
    public float FloorDistance = 3.5f;
    public int FloorStrength = 1;

    public System.Collections.Generic.Dictionary<ComponentType, int> GetComponentWeights()
    {
        System.Collections.Generic.Dictionary<ComponentType, int> results = new System.Collections.Generic.Dictionary<ComponentType, int>();
        // Dictionary.Add throws if two entries share a ComponentType, so each type may appear only
        // once in ComponentWeights.
        foreach (ComponentWeight componentWeight in ComponentWeights)
        {
            results.Add(componentWeight.type, componentWeight.weight);
        }
        return results;
    }
}

[System.Serializable]
public class ComponentWeight
{
    [SerializeField] public ComponentType type;
    [SerializeField] public int weight;
}

public class FloorComponent : MonoBehaviour
{
    public ComponentType type;

    private void OnTriggerEnter(Collider other)
    {
        switch (type)
        {
            case ComponentType.NO_COMPONENT:
                //No Component here
                break;
            case ComponentType.Electricity:
                // Only the object tagged as the player triggers the kill. Other objects that pass
                // through electricity are ignored.
                if (other.gameObject.tag == Tag.PLAYER)
                {
                    EventManager.Instance.DispatchGameEvent(this, new GameEventArgs { EventName = GameEvent.KILL_PLAYER });
                }
                break;
            case ComponentType.Slime:

                break;
            default:
                break;
        }
    }
}
