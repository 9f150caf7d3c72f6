/*
 * A ball variant that spins instead of pulsing and shows a weapon trail only while flying:
 * FireBullet turns the trail on, and disabling the object turns it off.
 */
using AFramework;
using UnityEngine;
using DG.Tweening;
using XftWeapon;

public class BulletRotateObject : BulletObject
{
    private XWeaponTrail mWeaponTrail;

    protected override void Awake()
    {
        base.Awake();
        mWeaponTrail = GetComponentInChildren<XWeaponTrail>();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (mWeaponTrail != null)
        {
            mWeaponTrail.Deactivate();
        }
    }

    public override void PlayIdle()
    {
        // do animation here
        if (mIdleTween != null)
        {
            mIdleTween.Kill();
        }
        float mul = Mathf.Min(1f + RingManager.instance.CurrentCombo * 0.1f, GlobalInfo.BallMaxComboScale);
        float size = GlobalInfo.BallDefaultScale * mul;
        transform.localScale = new Vector3(size, size, size);
        // Tilts 35 degrees on z, then loops a full turn around y every 2 seconds at constant
        // speed; FastBeyond360 makes the 360 target count as a full turn.
        transform.rotation = Quaternion.Euler(0, 0, 35);
        mIdleTween = transform.DORotate(new Vector3(0, 360f, 35), 2, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    public override void FireBullet()
    {
        base.FireBullet();
        if (mWeaponTrail != null)
        {
            mWeaponTrail.Activate();
        }
    }
}
