/*
 * Pooled particle system that plays on StartEffect and returns itself to the pool once the system
 * reports stopped.
 */
using UnityEngine;
using System.Collections;
using AFramework;

public class PooledParticleObject : PooledObject
{
    protected ParticleSystem mParticleSystem;

	// Use this for initialization
	protected virtual void Awake () {
        mParticleSystem = GetComponent<ParticleSystem>();
	}

    public void StartEffect()
    {
        mParticleSystem.Play();
        StartCoroutine(CRReturnToPool());
    }

    IEnumerator CRReturnToPool()
    {
        // Checked every frame until the system has finished.
        yield return new WaitUntil(() => mParticleSystem.isStopped);
        ReturnToPool();
    }
}
