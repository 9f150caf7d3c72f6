/*
 * Drives the in-game overlay: a pause button and a reborn prompt offered after a failed run.
 * Outcomes leave through three static events, EventPause, EventChooseReborn and EventNotReborn,
 * and each is raised only when it has subscribers. AskReborn shows the prompt. When a reward video
 * is available it starts CRWaitReborn, which runs a countdown and treats running out as declining,
 * while the money and restart buttons grow in after a delay. Each reborn choice sets
 * mIsAlreadyInterract, and that flag is how the countdown learns the player has already chosen.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using ZALDATO;
using AFramework.UI;
using AFramework;

public class IngameMenu : UIBehaviour
{
    public static Action EventPause;
    public static Action EventChooseReborn;
    public static Action EventNotReborn;

    [SerializeField]
    private Button PauseButton;

    [Header("Reborn")]
    [SerializeField]
    private GameObject RebornHolder;
    [SerializeField]
    private Button WatchAdsButton;
    [SerializeField]
    private Image AdsIcon;
    [SerializeField]
    private Text AdsText;
    [SerializeField]
    private Image AdsTimer;
    [SerializeField]
    private Button ContinueByMoney;
    [SerializeField]
    private Button RestartButton;

    /// <summary>
    /// Set by any reborn choice; CRWaitReborn clears it at its start and stops counting once it
    /// turns true.
    /// </summary>
    bool mIsAlreadyInterract;

    /// <summary>
    /// True while the reborn panel is visible.
    /// </summary>
    public bool IsAskingReborn
    {
        get
        {
            return RebornHolder.gameObject.activeSelf;
        }
    }

    void Start()
    {
        //Pause init
        PauseButton.onClick.AddListener(() =>
        {
            ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);

            if (EventPause != null)
            {
                EventPause();
            }
        });

        //Reborn init
        RestartButton.onClick.AddListener(() =>
        {
            mIsAlreadyInterract = true;
            ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            RebornHolder.gameObject.SetActive(false);
            if (EventNotReborn != null)
            {
                EventNotReborn();
            }
        });

        ContinueByMoney.onClick.AddListener(() =>
        {
            ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
            // If UseMoney returns false, the panel stays open and no event is raised.
            if (Singleton<GameData>.instance.UseMoney(GlobalInfo.RestartMoneyCost))
            {
                mIsAlreadyInterract = true;
                RebornHolder.gameObject.SetActive(false);
                if (EventChooseReborn != null)
                {
                    EventChooseReborn();
                }
            }
        });

        WatchAdsButton.onClick.AddListener(() =>
        {
            mIsAlreadyInterract = true;
            GalriTraUtils.THIS.CallShowVideoReward(1);
            RebornHolder.gameObject.SetActive(false);
            if (EventChooseReborn != null)
            {
                EventChooseReborn();
            }
        });

        RebornHolder.gameObject.SetActive(false);
        // Loops the ad icon's scale to 1.2 over 0.5 s and back, forever, to draw the eye.
        AdsIcon.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void AskReborn()
    {
        RebornHolder.gameObject.SetActive(true);

        // Kills any scale tween left from an earlier prompt before setting new scales, so tweens
        // never stack.
        DOTween.Kill(ContinueByMoney.transform, false);
        DOTween.Kill(RestartButton.transform, false);

        if (SingletonMono<AdsManager>.instance.IsVideoAvaiable())
        {
            // A CurrentProgress of 0.734 rounds to "73%".
            AdsText.text = "You have finished " + Mathf.RoundToInt(ManualSingletonMono<RingManager>.instance.CurrentProgress * 100) + "%!" + "\nWatch video to continue?";

            ContinueByMoney.transform.localScale = Vector3.zero;
            RestartButton.transform.localScale = Vector3.zero;

            // The money and restart buttons stay hidden for 2.5 s and then scale up over 0.5 s, so
            // the video choice is shown alone first.
            ContinueByMoney.transform.DOScale(Vector3.one, 0.5f).SetDelay(2.5f);
            RestartButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(2.5f);

            StartCoroutine(CRWaitReborn());
        }
        else
        {
            // Without a video only the money and restart choices show, at full size, and no
            // countdown runs, so the panel waits for a button.
            WatchAdsButton.gameObject.SetActive(false);

            ContinueByMoney.transform.localScale = Vector3.one;
            RestartButton.transform.localScale = Vector3.one;
        }
    }

    IEnumerator CRWaitReborn()
    {
        mIsAlreadyInterract = false;
        WatchAdsButton.gameObject.SetActive(true);

        // Steps once per frame, subtracting that frame's delta time.
        var waitTime = new WaitForEndOfFrame();
        float timeRemain = GlobalInfo.AdsWaitTime;
        while (timeRemain > 0f && !mIsAlreadyInterract)
        {
            timeRemain -= Time.deltaTime;
            // The timer fill runs from 1 down to 0; with an AdsWaitTime of 5 and 2 s elapsed it
            // shows 0.6.
            AdsTimer.fillAmount = Mathf.Clamp01(timeRemain / GlobalInfo.AdsWaitTime);
            yield return waitTime;
        }
        WatchAdsButton.gameObject.SetActive(false);

        RebornHolder.gameObject.SetActive(false);

        // A timeout counts as declining; EventPause follows only when EventNotReborn had
        // subscribers.
        if (!mIsAlreadyInterract)
        {
            if (EventNotReborn != null)
            {
                EventNotReborn();

                if (EventPause != null)
                {
                    EventPause();
                }
            }
        }
    }
}
