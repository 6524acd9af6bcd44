/*
 * Holds only fields for a distance, an offset and a plane.
 */
using UnityEngine;

public class Drag : MonoBehaviour
{
    float dist;
    Vector3 v3Offset;

    Plane plane;
}
