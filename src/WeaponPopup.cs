/*
 * Builds the weapon selection screen: one BulletUIButton per configured bullet, plus a live
 * preview of the currently selected bullet. While enabled, it listens to
 * GameData.EventBulletUpdated and swaps the preview when the selection changes. Disabling returns
 * the preview to the pool and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;
using DG.Tweening;

public class WeaponPopup : UIBehaviour
{
    [SerializeField]
    private GameObject BulletUIObj;
    [SerializeField]
    private Button BackButton;
    [SerializeField]
    private GameObject LayoutGroup;
    [SerializeField]
    private BulletUIButton Prefab;
    [SerializeField]
    private RawImage WeaponTexture;

    private BulletObject mBullet;
    /// <summary>
    /// Records the type of the bullet shown now. A value of -1 means no preview, so the next
    /// UpdateBullet respawns one unless the selection is itself -1.
    /// </summary>
    private int mBulletType = -1;

    // Use this for initialization
    void Start()
    {
        BackButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            this.gameObject.SetActive(false);
        });

        BulletConfig[] bulletConfigs = GlobalInfo.instance._BulletConfigData.Data;

        // Buttons are created once, in config order, under the layout group.
        for (int i = 0; i < bulletConfigs.Length; i++)
        {
            BulletUIButton bulletUI = Instantiate(Prefab, LayoutGroup.transform);
            bulletUI.Init(bulletConfigs[i]);
        }

    }

    private void OnEnable()
	{
        BulletUIObj.SetActive(true);
        UpdateBullet();
		// Subscribes after the first UpdateBullet so the preview exists before any event arrives.
		// Each subscribe here pairs with the unsubscribe in OnDisable, which prevents duplicate
		// handlers.
		GameData.EventBulletUpdated += UpdateBullet;
	}

    private void OnDisable()
    {
        if (mBullet != null)
        {
            DOTween.Kill(mBullet.transform);
            mBullet.ReturnToPool();
            mBullet = null;
        }

        // Resetting the type makes the next OnEnable spawn a fresh preview even if the selection
        // has not changed.
        mBulletType = -1;

        if (BulletUIObj != null)
        {
            BulletUIObj.SetActive(false);
        }
		GameData.EventBulletUpdated -= UpdateBullet;
	}

	private void UpdateBullet()
    {
        // Skips the swap when the selection is unchanged. For example, if type 2 is shown and the
        // event fires while 2 is still selected, nothing is respawned.
        if (mBulletType == Singleton<GameData>.instance.GetSelectedBullet())
        {
            return;
        }

        mBulletType = Singleton<GameData>.instance.GetSelectedBullet();
        if (mBullet != null)
        {
            DOTween.Kill(mBullet.transform);
            mBullet.ReturnToPool();
            mBullet = null;
        }

        mBullet = PoolManager.instance.GetBullet(mBulletType);
        mBullet.transform.position = BulletUIObj.transform.position;
        mBullet.PlayIdle();
    }
}
