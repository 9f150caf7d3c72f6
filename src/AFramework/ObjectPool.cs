/*
 * Keeps copies of one prefab under a holder object of its own. GetObject hands out an inactive
 * copy, activated, or instantiates a new one when none is free; ReturnToPool deactivates the copy
 * and moves it back under the holder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AFramework
{
    public class PooledObject : MonoBehaviour
    {
        internal ObjectPool mPool;

        public virtual void ReturnToPool()
        {
            gameObject.SetActive(false);
            transform.SetParent(mPool.mHolder);
        }
    }

    public class ObjectPool
    {
        private static Dictionary<PooledObject, ObjectPool> mPools = new Dictionary<PooledObject, ObjectPool>();

        private PooledObject mPrefab;
        internal Transform mHolder;

        public static void CachePool(PooledObject prefab, int count)
        {
            ObjectPool pool = GetPool(prefab);
            for (int i = 0; i < count; i++)
            {
                pool.CreateObject().gameObject.SetActive(false);
            }
        }

        public static ObjectPool GetPool(PooledObject prefab)
        {
            ObjectPool pool;
            if (!mPools.TryGetValue(prefab, out pool))
            {
                pool = new ObjectPool();
                pool.mPrefab = prefab;
                pool.mHolder = new GameObject("[Pool] " + prefab.name).transform;
                mPools.Add(prefab, pool);
            }
            return pool;
        }

        public PooledObject GetObject()
        {
            for (int i = 0; i < mHolder.childCount; i++)
            {
                GameObject child = mHolder.GetChild(i).gameObject;
                if (!child.activeSelf)
                {
                    child.SetActive(true);
                    return child.GetComponent<PooledObject>();
                }
            }
            return CreateObject();
        }

        private PooledObject CreateObject()
        {
            PooledObject obj = Object.Instantiate(mPrefab, mHolder);
            obj.mPool = this;
            return obj;
        }
    }
}
