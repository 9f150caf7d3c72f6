/*
 * Shows an unlock notice with a description and either a sprite or a live pooled bullet placed
 * over a marker object, then runs the caller's callback when it is closed. The popup holds at most
 * one bullet at a time in mBullet and returns it to the pool when it is replaced or the popup
 * closes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;
using DG.Tweening;

public class UnlockPopup : UIBehaviour
{
    [SerializeField]
    private Text DescriptionText;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Image ItemImage;
    [SerializeField]
    private RawImage RawItemImage;
    [SerializeField]
    private GameObject RightBulletUIObj;

    /// <summary>
    /// Holds the callback from the latest Open. It is kept after closing and is not cleared.
    /// </summary>
    private Action mCallback;
    private BulletObject mBullet;

    // Use this for initialization
    void Awake()
    {
        // On close, the popup hides first, then the bullet slot is hidden and the bullet's tweens
        // killed before it returns to the pool, and only then does the callback run, so that a popup
        // it opens keeps its bullet.
        CloseButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            this.gameObject.SetActive(false);
            RightBulletUIObj.gameObject.SetActive(false);
            if (mBullet != null)
            {
                DOTween.Kill(mBullet.transform);
                mBullet.ReturnToPool();
                mBullet = null;
            }

            if (mCallback != null)
            {
                mCallback();
            }
        });
    }

    private void OnDisable()
    {
        // Guards against a missing or already destroyed reference when the popup is disabled
        // during teardown.
        if (RightBulletUIObj != null)
        {
            RightBulletUIObj.SetActive(false);
        }
    }

    public void Open(string _description, Sprite _sprite, Action _callback)
    {
        DescriptionText.text = _description;
        ItemImage.sprite = _sprite;
        mCallback = _callback;

        ItemImage.gameObject.SetActive(true);
        RightBulletUIObj.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    public void Open(string _description, int bulletType, Action _callback)
    {
        // When the popup is reopened with a bullet still shown, that bullet's tweens are killed
        // before it goes back to the pool. This stops any tween from moving the pooled object.
        if (mBullet != null)
        {
            DOTween.Kill(mBullet.transform);
            mBullet.ReturnToPool();
            mBullet = null;
        }

        mBullet = PoolManager.instance.GetBullet(bulletType);
        // Places the bullet at the marker's world position, so the marker decides where the bullet
        // appears.
        mBullet.transform.position = RightBulletUIObj.transform.position;
        mBullet.PlayIdle();

        DescriptionText.text = _description;
        mCallback = _callback;

        ItemImage.gameObject.SetActive(false);
        RightBulletUIObj.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }
}
