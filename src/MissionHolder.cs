/*
 * Lets a scene object carry a MissionInfo, editable in the Inspector.
 */
using UnityEngine;

public class MissionHolder : MonoBehaviour
{
    public MissionInfo Info;
}
