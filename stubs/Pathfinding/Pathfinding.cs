// Stand-in for the A* Pathfinding Project: no graph; every path is the straight line from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        public bool IsDone() => true;

        // Delivered at once, so the seeker is free again when this returns.
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = new Path();
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            callback?.Invoke(p);
            return p;
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    void Awake() => active = this;

    public void Scan() { }
}
