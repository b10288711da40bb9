/*
 * Serializable settings for one mission: its ID, display texts and target values such as
 * TargetSpeed, TargetDistance and TargetAltitude.
 */
using UnityEngine;

[System.Serializable]
public class MissionInfo
{
    /// <summary>
    /// Members take values 0 to 9 in declaration order, so reordering them changes the number each
    /// one serializes as.
    /// </summary>
    public enum MissionID
    {
        Recon1,
        Recon2,
        Recon3,
        Combat1,
        Combat2,
        Combat3,
        Transport1,
        Transport2,
        Transport3,
        FreeFly
    }

    public MissionID ID;
    public string MissionDescription;
    public string MissionTitle;
    public string MissionGoal;
    public float TargetDistance;
    public float TargetConsumption;
    public float TargetFuel;
    public float TargetSpeed;
    public float TargetAltitude;

    public float TargetWeight;
    public float TargetThrust;
    public float TargetDrag;
    public float TargetLift;

    public float AllowedSlop;
}
