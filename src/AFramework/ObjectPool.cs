using System.Collections.Generic;
using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// One pool per prefab. Idle copies wait inactive under the pool's holder; GetObject hands one out active, or a
    /// new copy when all are out.
    /// </summary>
    public class ObjectPool
    {
        static Dictionary<PooledObject, ObjectPool> sPools = new Dictionary<PooledObject, ObjectPool>();

        PooledObject mPrefab;
        GameObject mHolder;
        List<PooledObject> mObjects = new List<PooledObject>();
        Stack<PooledObject> mIdle = new Stack<PooledObject>();

        ObjectPool(PooledObject prefab)
        {
            mPrefab = prefab;
            mHolder = new GameObject("Pool_" + prefab.name);
        }

        public static ObjectPool GetPool(PooledObject prefab)
        {
            ObjectPool pool;
            if (!sPools.TryGetValue(prefab, out pool) || pool.mHolder == null)
            {
                pool = new ObjectPool(prefab);
                sPools[prefab] = pool;
            }
            return pool;
        }

        public static void CachePool(PooledObject prefab, int count)
        {
            ObjectPool pool = GetPool(prefab);
            while (pool.mObjects.Count < count)
            {
                pool.Return(pool.Create());
            }
        }

        PooledObject Create()
        {
            PooledObject obj = Object.Instantiate(mPrefab);
            obj.mPool = this;
            obj.transform.SetParent(mHolder.transform, false);
            mObjects.Add(obj);
            return obj;
        }

        public PooledObject GetObject()
        {
            PooledObject obj = mIdle.Count > 0 ? mIdle.Pop() : Create();
            obj.gameObject.SetActive(true);
            return obj;
        }

        public void Return(PooledObject obj)
        {
            if (mIdle.Contains(obj))
            {
                return;
            }
            obj.gameObject.SetActive(false);
            obj.transform.SetParent(mHolder.transform, false);
            mIdle.Push(obj);
        }

        /// <summary>
        /// Returns every copy that is still out.
        /// </summary>
        public void ReturnAll()
        {
            foreach (PooledObject obj in mObjects)
            {
                obj.ReturnToPool();
            }
        }
    }
}
