/*
 * A pooled ring block that tumbles on a slowly drifting random axis and reacts when something
 * enters its trigger. SetData supplies the meshes and materials that BreakBlock later reads. Each
 * hit shakes the camera, then either breaks the bullet or breaks the block and reports the
 * bullet's hit count to the ring manager.
 */
using UnityEngine;
using AFramework;

public class BlockObject : PooledObject 
{
    private MeshFilter      mMeshFilter;
    private MeshRenderer    mMeshRenderer;
    private MeshCollider    mMeshCollider;
    private Rigidbody       mRigidBody;

    private Vector3         mRotateDirection;

    private Material        mBreakMaterial;

    private void Awake()
    {
        mMeshRenderer = GetComponent<MeshRenderer>();
        mMeshFilter = GetComponent<MeshFilter>();
        mMeshCollider = GetComponent<MeshCollider>();
        mRigidBody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        mRotateDirection = Random.insideUnitSphere;
    }

    private void Update()
    {
        // Nudging and then renormalizing turns the axis gradually while keeping it unit length.
        mRotateDirection += Random.insideUnitSphere * 0.1f;
        mRotateDirection.Normalize();

        transform.Rotate(mRotateDirection * GlobalInfo.RotateSpeed);
    }

    public override void ReturnToPool()
    {
        base.ReturnToPool();
    }

    public void SetData(Mesh renderMesh, Mesh colliderMesh, Material newMaterial, Material newBreakMaterial)
    {
        mMeshFilter.sharedMesh = renderMesh;
        // Without a collider mesh, the render mesh doubles as the collider shape.
        mMeshCollider.sharedMesh = (colliderMesh != null) ? colliderMesh : renderMesh;
        mMeshRenderer.sharedMaterial = newMaterial;
        mBreakMaterial = newBreakMaterial;
    }

    private void OnTriggerEnter(Collider other)
    {
        SingletonMono<CameraShake>.instance.Shake(0.04f, 0.3f);
        // A "Dead" block survives only while shooting is allowed, and breaks the bullet instead.
        // In every other case, including a "Dead" block when shooting is not allowed, the block
        // itself breaks.
        if(gameObject.tag == "Dead" &&
            ManualSingletonMono<RingManager>.instance.CanShoot)
        {
            other.GetComponent<BulletObject>().BreakBall();
        }
        else
        {
            // For example, a block at x 1 and a bullet at x 0 give (1, 0.3, 0), which is
            // normalized and doubled into a force of length 2 pushing away with a slight lift.
            Vector3 direction = new Vector3(transform.position.x - other.transform.position.x, 0.3f, 0);
            BreakBlock(direction.normalized * 2f);

            int hitBlockCount = other.gameObject.GetComponent<BulletObject>().IncreaseHit();

            ManualSingletonMono<RingManager>.instance.OnHitted(this, hitBlockCount);
        }
    }

    public void BreakBlock(Vector3 force)
    {
        SingletonMono<PoolManager>.instance.GetBreak().StartBreak(transform.position, force, mBreakMaterial == null ? mMeshRenderer.sharedMaterial : mBreakMaterial);
        BreakParticleEffect breakParticle = SingletonMono<PoolManager>.instance.GetBreakParticle();
        breakParticle.transform.position = transform.position;
        breakParticle.StartEffect(mBreakMaterial == null ? mMeshRenderer.sharedMaterial.color : mBreakMaterial.color);
    }
}
