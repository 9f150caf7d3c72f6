/*
 * Keeps the always-visible HUD in step with the game: level label, level progress bar, and current
 * and best score. Start subscribes to static events on GameData and RingManager, and OnDestroy
 * removes the same handlers. The level and score handlers read current values from the GameData
 * singleton, while the progress bar uses the fraction passed with the event.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;
using AFramework.UI;

public class AlwaysOnMenu : UIBehaviour
{
    [SerializeField]
    private Text LevelText;
    [SerializeField]
    private Image LevelProgressBar;

    [SerializeField]
    private Text CurrentScoreText;
    [SerializeField]
    private Text BestScoreText;
    [SerializeField]
    private Text PerfectText;

    private void Awake()
    {
        // The bar starts empty until RingManager reports progress.
        LevelProgressBar.fillAmount = 0f;
    }

    private void Start()
    {
        PerfectText.gameObject.SetActive(false);

        GameData.EventLevelChanged += UpdateLevel;
        GameData.EventScoreChanged += UpdateScore;

        RingManager.EventLevelProgressUpdated += UpdateLevelProgress;

        // Pulls values once so the labels are right before the first event arrives.
        UpdateLevel();
        UpdateScore();
    }

    private void OnDestroy()
    {
        // The events are static, so without removal they would keep calling into this destroyed
        // component.
        GameData.EventLevelChanged -= UpdateLevel;
        GameData.EventScoreChanged -= UpdateScore;

        RingManager.EventLevelProgressUpdated -= UpdateLevelProgress;
    }

    void UpdateLevel()
    {
        LevelText.text = "Level " + Singleton<GameData>.instance.CurrentGameLevel;
    }

    void UpdateScore()
    {
        CurrentScoreText.text = Singleton<GameData>.instance.CurrentScore.ToString();
        BestScoreText.text = "Best: " + Singleton<GameData>.instance.BestScore;
    }

    public bool BestScoreVisibility {
        get {
            return BestScoreText.gameObject.activeSelf;
        }
        set {
             BestScoreText.gameObject.SetActive(value);
        }
    }

    void UpdateLevelProgress(float progress)
    {
        LevelProgressBar.fillAmount = progress;
    }

}
