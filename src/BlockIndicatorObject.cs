/*
 * Pooled indicator that resets its world rotation to identity every frame.
 */
using UnityEngine;
using AFramework;

public class BlockIndicatorObject : PooledObject
{
    private void Update()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }
}
