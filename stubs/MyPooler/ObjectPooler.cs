// Stand-in for MyPooler's ObjectPooler and IPooledObject: tagged pools of inactive copies handed out and taken back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyPooler
{
    public interface IPooledObject
    {
        void OnRequestedFromPool();
    }

    public class ObjectPooler : MonoBehaviour
    {
        [Serializable]
        public class Pool
        {
            public string tag;
            public GameObject prefab;
            public int size;
        }

        public static ObjectPooler Instance;
        public List<Pool> pools = new List<Pool>();
        readonly Dictionary<string, Queue<GameObject>> free = new Dictionary<string, Queue<GameObject>>();

        void Awake() { Instance = this; }

        void Start() { foreach (Pool p in pools) Fill(p); }

        Queue<GameObject> Fill(Pool p)
        {
            if (free.TryGetValue(p.tag, out Queue<GameObject> q)) return q;
            free[p.tag] = q = new Queue<GameObject>();
            for (int i = 0; i < p.size; i++) q.Enqueue(Make(p));
            return q;
        }

        GameObject Make(Pool p)
        {
            Transform parent = transform.Find(p.tag);
            if (parent == null) { parent = new GameObject(p.tag).transform; parent.SetParent(transform, false); }
            GameObject go = Instantiate(p.prefab, parent);
            go.SetActive(false);
            return go;
        }

        public GameObject GetFromPool(string tag, Vector3 position, Quaternion rotation)
        {
            Pool p = pools.Find(x => x.tag == tag);
            if (p == null) { Debug.LogWarning("Pool with tag " + tag + " doesn't exist."); return null; }
            Queue<GameObject> q = Fill(p);
            GameObject go = null;
            while (go == null && q.Count > 0) go = q.Dequeue();
            if (go == null) go = Make(p);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            foreach (Component c in go.GetComponents<Component>()) if (c is IPooledObject po) po.OnRequestedFromPool();
            return go;
        }

        public void ReturnToPool(string tag, GameObject go)
        {
            if (go == null) return;
            go.SetActive(false);
            if (!free.TryGetValue(tag, out Queue<GameObject> q)) free[tag] = q = new Queue<GameObject>();
            if (!q.Contains(go)) q.Enqueue(go);
        }
    }
}
