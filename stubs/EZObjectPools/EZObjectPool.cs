// Stands in for EZObjectPools (EZObjectPool). A small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    // Hands out inactive copies of a template kept as children of the pool's GameObject; a copy
    // is back in the pool as soon as it is deactivated.
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject Template;
        public string PoolName;
        public int PoolSize;
        public bool AutoResize;
        public bool Shared;
        public List<GameObject> ObjectList = new List<GameObject>();

        [NonSerialized] static readonly Dictionary<string, EZObjectPool> sharedPools = new Dictionary<string, EZObjectPool>();

        public static EZObjectPool CreateObjectPool(GameObject template, string name, int size, bool autoResize, bool instantiateImmediate, bool shared)
        {
            if (shared && sharedPools.TryGetValue(name, out var existing) && existing != null)
                return existing;

            var go = new GameObject("ObjectPool: " + name);
            var pool = go.AddComponent<EZObjectPool>();
            pool.Template = template;
            pool.PoolName = name;
            pool.PoolSize = size;
            pool.AutoResize = autoResize;
            pool.Shared = shared;
            if (shared) sharedPools[name] = pool;
            if (instantiateImmediate)
                for (int i = 0; i < size; i++) pool.AddObject();
            return pool;
        }

        GameObject AddObject()
        {
            var g = Instantiate(Template, transform);
            g.name = Template.name;
            g.SetActive(false);
            ObjectList.Add(g);
            return g;
        }

        public bool TryGetNextObject(Vector3 pos, Quaternion rot)
        {
            return TryGetNextObject(pos, rot, out _);
        }

        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            ObjectList.RemoveAll(o => o == null);
            obj = ObjectList.Find(o => !o.activeSelf);
            if (obj == null && (AutoResize || ObjectList.Count < PoolSize))
                obj = AddObject();
            if (obj == null)
                return false;
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }
    }
}
