using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// An object handed out by an ObjectPool. ReturnToPool hides it and puts it back under the pool's holder.
    /// </summary>
    public class PooledObject : MonoBehaviour
    {
        internal ObjectPool mPool;

        public virtual void ReturnToPool()
        {
            if (mPool != null)
            {
                mPool.Return(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
