/*
 * Each frame drops destroyed fighters, centres the camera on their positions' bounding box at its
 * own z, and sizes it to fit; with no fighters it holds still.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every fighter in view, never smaller than the camera's size at the start.
/// </summary>
public class CameraResize : MonoBehaviour
{
    private const float MARGIN = 3f;

    public List<GameObject> manEntity = new List<GameObject>();

    private Camera cam;
    private float minSize;

    void Awake()
    {
        cam = GetComponent<Camera>();
        minSize = cam.orthographicSize;
    }

    void Update()
    {
        manEntity.RemoveAll(go => go == null);
        if (manEntity.Count == 0)
        {
            return;
        }

        Vector3 min = manEntity[0].transform.position;
        Vector3 max = min;
        foreach (GameObject go in manEntity)
        {
            min = Vector3.Min(min, go.transform.position);
            max = Vector3.Max(max, go.transform.position);
        }

        Vector3 center = (min + max) / 2;
        center.z = transform.position.z;
        transform.position = center;

        // Fighters at x -6 and 6, y 0, aspect 2: half width 6 / 2 = 3 beats half height 0, so the
        // size is 3 + 3 = 6.
        float size = System.Math.Max((max.y - min.y) / 2, (max.x - min.x) / 2 / cam.aspect) + MARGIN;
        cam.orthographicSize = System.Math.Max(size, minSize);
    }
}
