/*
 * Makes a UI Text pulse by fading its alpha between 0 and 1 forever, then removes this component
 * while the tween keeps running.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TextFadeEffect : MonoBehaviour
{
    public float DelayTime = 0;
    void Start()
    {
        var text = GetComponent<Text>();
        var color = text.color;
        color.a = 0;
        text.color = color;
        // With Yoyo and -1 loops, the text fades in over 1 second and out over 1 second,
        // endlessly. DelayTime applies once, before the first loop.
        text.DOFade(1, 1).SetLoops(-1, LoopType.Yoyo).SetDelay(DelayTime);

        Destroy(this);
    }
}
