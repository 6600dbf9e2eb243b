// Stand-in for the SimplePool script: reuses inactive copies of a prefab instead of making new ones.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SimplePool
{
    public static int totalObjects;
    private static Dictionary<GameObject, List<GameObject>> copies;
    private static HashSet<GameObject> pooled;

    static SimplePool()
    {
        copies = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
        pooled = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        // Unsubscribe first: the host's reset re-runs this constructor.
        EngineHost.Resetting -= Clear;
        EngineHost.Resetting += Clear;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        List<GameObject> list;
        if (!copies.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            copies[prefab] = list;
        }
        list.RemoveAll(c => c == null);
        GameObject obj = list.Find(c => !c.activeSelf);
        if (obj == null)
        {
            obj = UnityEngine.Object.Instantiate(prefab, pos, rot);
            list.Add(obj);
            pooled.Add(obj);
            totalObjects++;
        }
        obj.transform.position = pos;
        obj.transform.rotation = rot;
        obj.SetActive(true);
        return obj;
    }

    public static void Despawn(GameObject obj)
    {
        if (obj == null)
            return;
        // An object not made by Spawn is destroyed with no message here, while the SimplePool
        // script logs that it was not spawned from a pool before destroying it.
        if (!pooled.Contains(obj))
            UnityEngine.Object.Destroy(obj);
        else if (obj.activeSelf)
            obj.SetActive(false);
    }

    private static void Clear()
    {
        copies.Clear();
        pooled.Clear();
        totalObjects = 0;
    }
}
