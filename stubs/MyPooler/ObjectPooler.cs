// Stand-in for the MyPooler object pooler: tagged pools of prefab copies that are reused instead of destroyed.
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

        void Awake()
        {
            Instance = this;
            foreach (Pool p in pools)
            {
                free[p.tag] = new Queue<GameObject>();
                for (int i = 0; i < p.size; i++) free[p.tag].Enqueue(Make(p));
            }
        }

        GameObject Make(Pool p)
        {
            GameObject go = Instantiate(p.prefab, transform);
            go.SetActive(false);
            return go;
        }

        public GameObject GetFromPool(string tag, Vector3 position, Quaternion rotation)
        {
            Pool pool = pools.Find(p => p.tag == tag);
            if (pool == null) { Debug.LogWarning("Pool with tag " + tag + " doesn't exist."); return null; }
            if (!free.TryGetValue(tag, out Queue<GameObject> q)) free[tag] = q = new Queue<GameObject>();
            GameObject go = null;
            while (q.Count > 0 && go == null) go = q.Dequeue();
            if (go == null) go = Make(pool);
            go.transform.SetPositionAndRotation(position, rotation);
            go.SetActive(true);
            foreach (IPooledObject o in go.GetComponents<IPooledObject>()) o.OnRequestedFromPool();
            return go;
        }

        public void ReturnToPool(string tag, GameObject go)
        {
            go.SetActive(false);
            if (!free.TryGetValue(tag, out Queue<GameObject> q)) free[tag] = q = new Queue<GameObject>();
            if (!q.Contains(go)) q.Enqueue(go);
        }
    }
}
