/*
 * Scatters a pooled set of child fragments from a point, then returns them to the pool after a
 * fixed delay. Awake caches each child's renderer, rigidbody and resting transform by child index,
 * and StartBreak reuses those arrays, so the child count must not change after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BreakObject : AFramework.PooledObject
{
    private MeshRenderer[] mChildRenderer;
    private Rigidbody[] mChildBody;

    private Vector3[] mOriginPos;
    private Quaternion[] mOriginRot;

    void Awake()
    {
        mChildRenderer = new MeshRenderer[transform.childCount];
        mChildBody = new Rigidbody[transform.childCount];
        mOriginPos = new Vector3[transform.childCount];
        mOriginRot = new Quaternion[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            mChildRenderer[i] = child.GetComponent<MeshRenderer>();
            mChildBody[i] = child.GetComponent<Rigidbody>();
            mOriginPos[i] = child.localPosition;
            mOriginRot[i] = child.localRotation;
        }
    }

    public void StartBreak(Vector3 pos, Vector3 force, Material _mat)
    {
        transform.position = pos;

        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var child = transform.GetChild(i);
            // Fragments restart within 0.1 units of the parent's center instead of at their cached
            // positions; only the cached rotations are restored.
            child.localPosition = Random.insideUnitSphere * 0.1f;
            child.localRotation = mOriginRot[i];
            // Every fragment gets the same velocity, and BulletObject passes zero, so its
            // fragments start without any velocity.
            mChildBody[i].velocity = force;
            mChildBody[i].angularVelocity = Vector3.zero;
            if (_mat != null)
            {
                mChildRenderer[i].sharedMaterial = _mat;
            }
        }

        StartCoroutine(CRReturnToPool());

    }

    private IEnumerator CRReturnToPool()
    {
        // Fragments stay out for 3.5 seconds before the whole object goes back to the pool.
        yield return new WaitForSeconds(3.5f);
        ReturnToPool();
    }
}
