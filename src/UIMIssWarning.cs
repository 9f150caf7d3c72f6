/*
 * Singleton overlay that flashes four edge images. ShowWarning activates it, and Update sets their
 * alpha from a curve over a timer that runs from 0 to 1 per period.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;

public class UIMIssWarning : ManualSingletonMono<UIMIssWarning>
{
    public Image Left;
    public Image Right;
    public Image Top;
    public Image Bottom;
    public AnimationCurve Alpha;

    private float Timer = 0;

    public float Period = 1.0f;
    
    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void ShowWarning(bool show)
    {
        if (show && !gameObject.activeSelf)
        {
            Timer = 0;
        }
        gameObject.SetActive(show);
    }

    private void Update()
    {
        // Unscaled time keeps the flash running while paused. Once the timer passes 1 the overlay
        // hides and the timer wraps, so 2.3 becomes 0.3.
        Timer += (Time.unscaledDeltaTime / Period);
        while (Timer > 1.0f)
        {
            gameObject.SetActive(false);
            Timer -= 1;
        }

        float a = Alpha.Evaluate(Timer);

        Color c = Left.color;

        c.a = a;
        Left.color = c;
        Right.color = c;
        Top.color = c;
        Bottom.color = c;
    }
}
