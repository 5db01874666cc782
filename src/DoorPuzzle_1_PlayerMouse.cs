/*
 * Tracks which path segments the puzzle marker currently overlaps. Whenever it overlaps none, the
 * marker snaps back to the centre, so leaving the path sends it back to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorPuzzle_1_PlayerMouse : MonoBehaviour
{
    public List<GameObject> pathsGO = new List<GameObject>();

    private RectTransform trans;

    void Start()
    {
        trans = GetComponent<RectTransform>();
    }

    void Update()
    {
        // The path triggers fill this list. An empty list means the marker is off every segment.
        if(pathsGO.Count == 0)
        {
            trans.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public void AddPath(GameObject go)
    {
        if (pathsGO.Contains(go) == false) pathsGO.Add(go);
    }
    public void RemovePath(GameObject go)
    {
        if (pathsGO.Contains(go) == true) pathsGO.Remove(go);
    }
}
