/*
 * Once enabled, waits until any child renderer is visible, then checks once a second and returns
 * itself to the pool when none are.
 */
using UnityEngine;
using System.Collections;
using AFramework;

public class FruitBreakPooled : PooledObject
{
    void OnEnable()
    {
        StartCoroutine(CRWaitToReturn());
    }

    IEnumerator CRWaitToReturn()
    {
        // Waiting first keeps a piece not yet rendered from being returned at once.
        yield return new WaitUntil(() => { 
            return IsVisible() ; 
        });
        while(true)
        {
            if (IsVisible() == false)
            {
                ReturnToPool();
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    bool IsVisible()
    {
        var array = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].isVisible == true)
            {
                return true;
            }
        }
        return false;
    }
}
