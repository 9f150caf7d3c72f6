/*
 * Wires the main menu's buttons to sound, popup, ad and round-start actions, and keeps two
 * indicator objects in step with the sound and ad state. Start attaches every listener once, hides
 * the cheat input, refreshes the indicators, and starts music if music is enabled. Starting a
 * round is only broadcast through the static EventPlay, so whatever subscribes to it decides what
 * happens next.
 */
using ZALDATO;
using System;
using UnityEngine;
using UnityEngine.UI;
using AFramework.UI;

public class MainMenu : UIBehaviour
{
    /// <summary>
    /// Static, so subscribers do not depend on any one menu instance. It is raised with true when
    /// Play is pressed, and nothing fires if there are no subscribers.
    /// </summary>
    public static Action<bool> EventPlay;

    [SerializeField]
    private Button PlayButton;
    [SerializeField]
    private Button SoundButton;
    [SerializeField]
    private Button BulletSelectButton;
    [SerializeField]
    private GameObject SoundOnOff;
    [SerializeField]
    private Button AdsButton;
    [SerializeField]
    private GameObject AdsOnOff;
    [SerializeField]
    private InputField CheatInputField;

    void Start()
    {
        PlayButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            if (EventPlay != null)
            {
                EventPlay(true);
            }
        });

        BulletSelectButton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            PopupUI.OpenWeaponPopup();

        });

        SoundButton.onClick.AddListener(() =>
        {
            // Flips the music state, then copies the new value onto SFX so both always toggle
            // together. UpdateUI runs after both setters so the icon shows the new state.
            SoundManager.instance.SetMusicState(!SoundManager.instance.MusicState);
            SoundManager.instance.SetSFXState(SoundManager.instance.MusicState);
            UpdateUI();
            if (SoundManager.instance.MusicState)
            {
                // Random.Range with integer bounds excludes the upper bound, so this always yields
                // 0, the first music enum value.
                SoundManager.instance.PlayMusic((SoundManager.SOUND_MUSIC)UnityEngine.Random.Range(0, 1));
            }
            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
        });

        AdsButton.onClick.AddListener(() =>
        {
            // AdsOnOff is shown only when ads are removed, so a press then does nothing, not even
            // the click sound.
            if (AdsOnOff.activeSelf)
            {
                return;
            }

            SoundManager.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            GalriTraUtils.THIS.ShowAdsInterstitial();
            Debug.LogError("Purchase RemoveAds, need to call UpdateUI function after finished");
        });
        CheatInputField.gameObject.SetActive(false);

        UpdateUI();

        if (SoundManager.instance.MusicState)
        {
            SoundManager.instance.PlayMusic((SoundManager.SOUND_MUSIC)UnityEngine.Random.Range(0, 1));
        }
    }

    private void UpdateUI()
    {
        SoundOnOff.SetActive(SoundManager.instance.MusicState);
        AdsOnOff.SetActive(AdsManager.instance.IsAdsRemoved());
    }
}
