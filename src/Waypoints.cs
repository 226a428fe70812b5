using UnityEngine;

/// <summary>
/// Shares the children of this object, in order, as the path that NPC and Enemy walk.
/// </summary>
public class Waypoints : MonoBehaviour
{
    public static Transform[] points;

    private void Awake()
    {
        points = new Transform[transform.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transform.GetChild(i);
        }
    }
}
