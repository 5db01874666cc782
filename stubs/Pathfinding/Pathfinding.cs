// Stand-in for the A* Pathfinding Project: Scan builds a grid graph of the placed level through the physics, paths are A* on it (the straight line while no graph is scanned).
using System.Collections.Generic;
using System.Linq;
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
            if (AstarPath.active == null || AstarPath.active.walkable == null) p.vectorPath.AddRange(new[] { start, end });
            else AstarPath.active.Search(start, end, p);
            callback?.Invoke(p);
            return p;
        }
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    internal bool[] walkable;
    int x0, z0, width;

    void Awake() => active = this;

    /// <summary>One-unit cells on whole coordinates (the dungeon's tiles) over the Solid level, walkable with Solid ground under the cell (its
    /// top within a unit of the level's bottom) and no static collider where a monster stands half a unit above it; triggers, rigidbodies
    /// (monsters, keys, pickups) and the player's controller are no walls. The colliders are read from the physics once: a query a cell took
    /// over a second a level.</summary>
    public void Scan()
    {
        int solid = LayerMask.NameToLayer("Solid");
        var level = new List<(Bounds bounds, bool solid)>();
        foreach (Collider c in Physics.OverlapBox(Vector3.zero, Vector3.one * 1e5f, Quaternion.identity, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            if (c.attachedRigidbody == null && !(c is CharacterController)) level.Add((c.bounds, c.gameObject.layer == solid));
        Bounds area = level.Find(l => l.solid).bounds;
        foreach (var l in level) if (l.solid) area.Encapsulate(l.bounds);
        (x0, z0) = (Mathf.CeilToInt(area.min.x), Mathf.CeilToInt(area.min.z));
        width = Mathf.FloorToInt(area.max.x) - x0 + 1;
        walkable = new bool[width * (Mathf.FloorToInt(area.max.z) - z0 + 1)];
        for (int i = 0; i < walkable.Length; i++)
        {
            Vector3 p = Cell(i, area.min.y + 1);
            var ground = level.FindAll(l => l.solid && l.bounds.max.y <= p.y && Mathf.Abs(l.bounds.center.x - p.x) <= l.bounds.extents.x && Mathf.Abs(l.bounds.center.z - p.z) <= l.bounds.extents.z);
            if (ground.Count == 0) continue;
            var stand = new Bounds(new Vector3(p.x, ground.Max(g => g.bounds.max.y) + 0.5f, p.z), Vector3.one * 0.5f);
            walkable[i] = !level.Exists(l => l.bounds.Intersects(stand));
        }
    }

    Vector3 Cell(int i, float y) => new Vector3(x0 + i % width, y, z0 + i / width);

    int Nearest(Vector3 p)
    {
        int best = -1;
        for (int i = 0; i < walkable.Length; i++)
            if (walkable[i] && (best < 0 || (Cell(i, p.y) - p).sqrMagnitude < (Cell(best, p.y) - p).sqrMagnitude)) best = i;
        return best;
    }

    /// <summary>A* from the walkable cell nearest start to the one nearest end, eight ways without cutting a blocked corner; the waypoints are
    /// the cells' centres at start's height, then end itself.</summary>
    internal void Search(Vector3 start, Vector3 end, Pathfinding.Path p)
    {
        int from = Nearest(start), to = Nearest(end);
        var cost = new float[walkable.Length];
        var came = new int[walkable.Length];
        System.Array.Fill(cost, float.MaxValue);
        cost[from] = 0;
        var open = new PriorityQueue<int, float>();
        open.Enqueue(from, 0);
        while (open.TryDequeue(out int cell, out _) && cell != to)
            for (int dx = -1; dx <= 1; dx++)
                for (int dz = -1; dz <= 1; dz++)
                {
                    int x = cell % width + dx, z = cell / width + dz, next = z * width + x;
                    if ((dx == 0 && dz == 0) || x < 0 || x >= width || z < 0 || next >= walkable.Length || !walkable[next] || !walkable[z * width + cell % width] || !walkable[cell - cell % width + x]) continue;
                    float c = cost[cell] + (dx != 0 && dz != 0 ? 1.4142f : 1);
                    if (c >= cost[next]) continue;
                    (cost[next], came[next]) = (c, cell);
                    open.Enqueue(next, c + Vector3.Distance(Cell(next, 0), Cell(to, 0)));
                }
        p.error = cost[to] == float.MaxValue;
        if (p.error) return;
        for (int cell = to; cell != from; cell = came[cell]) p.vectorPath.Insert(0, Cell(cell, start.y));
        p.vectorPath.Insert(0, Cell(from, start.y));
        p.vectorPath[^1] = end;
    }
}
