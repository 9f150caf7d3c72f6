/*
 * Shows one selectable bullet entry. Init binds it to a BulletConfig and sets its icon, highlight
 * and lock tint. A click either selects the bullet through GameData or opens an unlock popup that
 * explains the requirement. The entry refreshes itself whenever GameData raises
 * EventBulletUpdated.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;

public class BulletUIButton : UIBehaviour
{
    [SerializeField]
    private Image Background;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image Selected;

    private Button mButton;
    private BulletConfig mConfig;

    private void Awake()
    {
        mButton = GetComponent<Button>();
        mButton.onClick.AddListener(OnClick);
    }

    public void Init(BulletConfig config)
    {
        mConfig = config;
        Icon.sprite = mConfig.BulletSprite;
        UpdateUI();

        // Removing the handler first keeps a second Init call from registering it twice.
        GameData.EventBulletUpdated -= UpdateUI;
        GameData.EventBulletUpdated += UpdateUI;
    }

    private void OnDestroy()
    {
        GameData.EventBulletUpdated -= UpdateUI;
    }

    private void OnClick()
    {
        // Clicking the bullet that is already selected does nothing, not even the click sound.
        if (Singleton<GameData>.instance.GetSelectedBullet() == (int)mConfig.BulletId)
        {
            return;
        }

        ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);

        if (Singleton<GameData>.instance.IsBulletUnlocked((int)mConfig.BulletId))
        {
            Singleton<GameData>.instance.SelectBullet((int)mConfig.BulletId);
            UpdateUI();
        }
        else
        {
            string description = string.Empty;
            // Lock types other than the two cases leave the description empty.
            switch (mConfig.RequirementType)
            {
                case LockType.LevelRequirement:
                    // The shown level is one less than the stored value: a RequirementValue of 5
                    // reads "Complete level 4 to unlock!".
                    description = string.Format("Complete level {0} to unlock!", mConfig.RequirementValue - 1);
                    break;
                case LockType.PlayDate:
                    description = string.Format("Play {0} days to unlock!\nCurrent {1}/{0}", mConfig.RequirementValue, Singleton<GameData>.instance.Playday);
                    break;
            }
            PopupUI.OpenUnlockPopup(description, (int)mConfig.BulletId, null);
        }
    }

    void UpdateUI()
    {
        // The highlight is yellow only for the selected bullet; otherwise it takes the background
        // colour and blends in.
        Selected.color = Singleton<GameData>.instance.GetSelectedBullet() == (int)mConfig.BulletId ? Color.yellow : Background.color;
        // Locked bullets show as a black silhouette.
        Icon.color = Singleton<GameData>.instance.IsBulletUnlocked((int)mConfig.BulletId) ? Color.white : Color.black;
    }
}
