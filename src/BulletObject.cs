/*
 * Drives a pooled ball. PlayIdle sizes it by the current combo and loops a bouncing scale tween,
 * FireBullet launches it upward with spin, and Update watches for it leaving the top of the
 * screen. IncreaseHit counts hits. A ball that exits with no hits ends the game as a loss, and one
 * with at most one hit resets the combo. BreakBall spawns fragments in the ball's material and
 * also reports a loss.
 */
using AFramework;
using UnityEngine;
using DG.Tweening;
using XftWeapon;

public class BulletObject : PooledObject
{
    public float Speed = 1500f;
    protected Tweener mIdleTween;
    private MeshRenderer mRenderer;
    private Rigidbody mBody;
    private TrailRenderer mTrail;
    private int mHitCount = 0;

    protected virtual void Awake()
    {
        mRenderer = GetComponent<MeshRenderer>();
        mBody = GetComponent<Rigidbody>();
        mTrail = GetComponent<TrailRenderer>();
        // Speed doubles as the angular velocity cap so the spin set in FireBullet is not clipped
        // to Unity's low default limit.
        mBody.maxAngularVelocity = Speed;
    }

    protected virtual void OnEnable()
    {

        // Clears the motion, rotation, trail and hit count left over from the previous use each
        // time the object is enabled again.
        mBody.velocity = Vector3.zero;
        mBody.angularVelocity = Vector3.zero;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        mTrail.Clear();

        mHitCount = 0;
    }

    protected virtual void OnDisable()
    {

    }

    public virtual void PlayIdle()
    {
        // do animation here
        if (mIdleTween != null)
        {
            mIdleTween.Kill();
        }
        // Example: combo 3 gives 1.3, capped at BallMaxComboScale; the ball is set to
        // BallDefaultScale times that, then pulses toward 0.513 times it.
        float mul = Mathf.Min(1f + RingManager.instance.CurrentCombo * 0.1f, GlobalInfo.BallMaxComboScale);
        float size = GlobalInfo.BallDefaultScale * mul;
        transform.localScale = new Vector3(size, size, size);
        mIdleTween = transform.DOScale(0.513f * mul, 1f).SetEase(Ease.OutBounce).SetLoops(-1, LoopType.Yoyo);
    }

    public virtual void FireBullet()
    {
        transform.rotation = Quaternion.Euler(Vector3.zero);
        mBody.AddForce(Vector3.up * Speed);
        mBody.AddTorque(Vector3.back * Speed, ForceMode.VelocityChange);
    }

    private void Update()
    {
        if (GameManager.instance == null || !GameManager.instance.IsInited())
            return;

        if (gameObject.activeSelf)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            // Screen y counts up from the bottom, so this fires once the ball's center passes the
            // top edge.
            if (pos.y > Screen.height)
            {
                if (mHitCount <= 1)
                {
                    RingManager.instance.ResetCombo();
                }
                if (mHitCount == 0)
                {
                    GameManager.instance.OnLose();
                }
                ReturnToPool();
            }
        }
    }

    public int IncreaseHit()
    {
        mHitCount++;
        return mHitCount;
    }

    public void BreakBall()
    {
        SingletonMono<PoolManager>.instance.GetBallBreak().StartBreak(transform.position, Vector3.zero, mRenderer.sharedMaterial);

        ReturnToPool();

        GameManager.instance.OnLose();
    }

    public void SetColor(Color newColor)
    {
        if (mRenderer == null)
        {
            return;
        }

        // This writes to the shared material, so every renderer using it changes color; the trail
        // keeps its own alpha values.
        mRenderer.sharedMaterial.color = newColor;
        newColor.a = mTrail.startColor.a;
        mTrail.startColor = newColor;

        newColor.a = mTrail.endColor.a;
        mTrail.endColor = newColor;
    }
}
