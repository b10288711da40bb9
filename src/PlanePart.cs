/*
 * Data-only component for a plane part: flight stats, a category and model ID, and constraints
 * naming the model, category or part it requires and the axes it may scale along.
 */
using UnityEngine;

/* Plane Part Component
 * This component stores the stats for each part
 */

[System.Serializable]
public class PlanePart : MonoBehaviour
{
    public enum PartCategory
    {
        None,
        Fuselage,
        Wing,
        Engine,
        EngineSecondary,
        Tail,
        Other
    }
    public enum PlaneID
    {
        A10,
        AC130,
        C5,
        F16,
        F22,
        F35,
        F104,
        GHawk,
        GlobeMaster,
        Reaper,
        Unknown
    }
    /// <summary>
    /// XYZ is member 0, so it is the default for CanScaleBy.
    /// </summary>
    public enum ScaleAxis
    {
        XYZ,
        X,
        Y,
        Z,
        XY,
        XZ,
        YZ
    }
    public float RollRate;
    public float ElevatorRate;
    public float AirDrag;
    public float Weight;
    public float WingArea;
    public float EngineThrust;
    public float Payload;
    public float CarryingCapacity;
    public float Handling;
    public float FuelConsumption;
    public float Stability;
    public PartCategory Category;
    public PlaneID ID;
    /// <summary>
    /// Defaults to Unknown, not to A10, the enum's first member.
    /// </summary>
    public PlaneID RequiredID = PlaneID.Unknown;
    public string PartName;
    public PartCategory RequiredCategory;
    public Texture IconTexture;
    public ScaleAxis CanScaleBy;
    public float ScaleDiff;
    public Transform RequiredPart;
}
