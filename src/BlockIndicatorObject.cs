/*
 * Pooled marker whose world rotation is reset to identity every frame.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

public class BlockIndicatorObject : PooledObject
{
    void Update()
    {
        transform.rotation = UnityEngine.Quaternion.Euler(0, 0, 0);
    }
}
