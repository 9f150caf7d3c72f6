/*
 * Pooled particle base: StartEffect plays the particle system, and a coroutine checks each frame
 * until the system reports stopped, then returns the object to its pool.
 */
using System.Collections;
using UnityEngine;
using AFramework;

public class PooledParticleObject : PooledObject
{
    protected ParticleSystem mParticleSystem;

    private void Awake()
    {
        mParticleSystem = GetComponent<ParticleSystem>();
    }

    public void StartEffect()
    {
        mParticleSystem.Play();
        StartCoroutine(CRReturnToPool());
    }

    private IEnumerator CRReturnToPool()
    {
        yield return new WaitUntil(() => { return mParticleSystem.isStopped; });
        ReturnToPool();
    }
}
