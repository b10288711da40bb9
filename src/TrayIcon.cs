/*
 * Gives a scene object one public Transform field, ReferencedPart, settable in the Inspector.
 */
using UnityEngine;

public class TrayIcon : MonoBehaviour
{
    public Transform ReferencedPart;
}
