/*
 * Pools objects by PoolObjectType. getPoolGameObject first reuses an inactive pooled object of the
 * requested type. Failing that, it instantiates the first matching prefab in pools. Either way it
 * places the object at the given position and rotation but leaves it inactive for the caller to
 * switch on. pooled and pooledTypes are parallel lists: entry i of one belongs to entry i of the
 * other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    public enum PoolObjectType { Enemy, EnemyRagdoll, Bullet }

    /// <summary>
    /// Hands out inactive copies of its prefabs, reusing those that were switched off.
    /// </summary>
    public class PoolingManager : MonoBehaviour
    {
        [System.Serializable]
        public class Pool
        {
            public PoolObjectType type;
            public GameObject prefab;
        }

        [SerializeField] List<Pool> pools;
        List<GameObject> pooled = new List<GameObject>();
        List<PoolObjectType> pooledTypes = new List<PoolObjectType>();

        static PoolingManager _instance;
        public static PoolingManager Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<PoolingManager>();
                }
                return _instance;
            }
        }

        public GameObject getPoolGameObject(PoolObjectType type, Vector3 position, Quaternion rotation)
        {
            GameObject obj = null;
            // The loop stops at the first match; a destroyed entry reads as null, is skipped, and
            // stays in the lists.
            for (int i = 0; i < pooled.Count && obj == null; i++)
            {
                if (pooledTypes[i] == type && pooled[i] && !pooled[i].activeSelf)
                    obj = pooled[i];
            }
            if (obj == null)
            {
                foreach (var pool in pools)
                {
                    if (pool.type == type && pool.prefab)
                    {
                        obj = Instantiate(pool.prefab);
                        // Left inactive so that nothing on it runs before the caller has placed it
                        // and turned it on.
                        obj.SetActive(false);
                        pooled.Add(obj);
                        pooledTypes.Add(type);
                        break;
                    }
                }
            }
            // Null when no pool entry of this type has a prefab.
            if (obj == null)
                return null;
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            return obj;
        }
    }
}
