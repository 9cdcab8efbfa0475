/*
 * Recycles terrain objects, keeping one list of inactive GameObjects per PoolableObjectId.
 * GetPoolableObject reuses the most recently pooled object of that id, or creates a new one from
 * WorldManager's prefab under the terrain container. PoolObject deactivates an object and puts it
 * back. Objects in use are not tracked, so OnThemeChanged destroys only the pooled ones, and Reset
 * just drops the lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {
    private Dictionary<PoolableObjectId, List<GameObject>> pools = new Dictionary<PoolableObjectId, List<GameObject>>();

    private static PoolManager _instance;
    public static PoolManager Instance {
        get {
            if (_instance == null) {
                GameObject container = GameObject.Find(typeof(PoolManager).Name);
                if (container != null) {
                    _instance = container.GetComponent<PoolManager>();
                }
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }

    public GameObject GetPoolableObject(PoolableObjectId id) {
        GameObject prefab = GetPrefab(id);
        List<GameObject> pool = GetPool(id);
        GameObject poolableObject;
        if (pool.Count > 0) {
            // Takes from the end, so RemoveAt shifts nothing.
            poolableObject = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            // Rotation and scale are restored from the prefab, but position is not, so the caller
            // must place the object.
            poolableObject.transform.rotation = prefab.transform.rotation;
            poolableObject.transform.localScale = prefab.transform.localScale;
        }
        else {
            poolableObject = Instantiate(prefab, WorldManager.Instance.terrainContainer.transform);
        }
        poolableObject.SetActive(true);
        return poolableObject;
    }

    public void PoolObject(GameObject poolableObject, PoolableObjectId id) {
        List<GameObject> pool = GetPool(id);
        poolableObject.SetActive(false);
        // Stops an object pooled twice from being listed twice and handed out to two callers.
        if (!pool.Contains(poolableObject)) {
            pool.Add(poolableObject);
        }
    }

    // The pooled objects live in the terrain container, which WorldManager destroys right after this.
    public void Reset() {
        pools.Clear();
    }

    // Pooled objects were made from the prefabs of the old theme: new ones are made from the new prefabs.
    public void OnThemeChanged() {
        foreach (List<GameObject> pool in pools.Values) {
            foreach (GameObject poolableObject in pool) {
                Destroy(poolableObject);
            }
            pool.Clear();
        }
    }

    private List<GameObject> GetPool(PoolableObjectId id) {
        List<GameObject> pool;
        if (!pools.TryGetValue(id, out pool)) {
            pool = new List<GameObject>();
            pools.Add(id, pool);
        }
        return pool;
    }

    // In the order of PoolableObjectId.
    private GameObject GetPrefab(PoolableObjectId id) {
        WorldManager world = WorldManager.Instance;
        // Indexed by the enum's integer value, so this order must match PoolableObjectId. For
        // example, SpikeStrip is 8 and picks spikeStripPrefab.
        GameObject[] prefabs = {
            world.platformPrefab, world.bushPrefab, world.grass1Prefab, world.grass2Prefab, world.smallDirtPatchPrefab, world.bigDirtPatchPrefab,
            world.smallCarrotPrefab, world.propPrefab, world.spikeStripPrefab, world.mountainSignPrefab, world.flagPolePrefab
        };
        return prefabs[(int)id];
    }
}
