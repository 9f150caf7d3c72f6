/*
 * Pops in a completion text and fades it out, optionally over a dimmed background. StartEffect
 * makes all text opaque and bounces the object from zero to 1.2 scale after the delay. It then
 * holds for a second and shrinks the object to zero, and at the end hides it and runs the
 * callback. StopEffect kills the scale tweens and hides the object at once.
 */
using UnityEngine;
using System;
using DG.Tweening;

/// <summary> For Show complete text effect when complete 1 ring </summary>
public class CompleteTextEffect : MonoBehaviour
{
    [SerializeField] private TextMesh[] TextList;
    [SerializeField] private SpriteRenderer FadeBackground;

    private float mWidth;

    private void Awake()
    {
        Camera mainCamera = Camera.main;
        float height = 2f * mainCamera.orthographicSize;
        mWidth = height * mainCamera.aspect;
    }

    public void SetText(string text)
    {
        for(int index = 0; index < TextList.Length; ++index)
        {
            TextList[index].text = text;
        }
    }

    public void StartEffect(Action callback, float delay)
    {
        gameObject.SetActive(true);
        // Killing earlier transform tweens lets a restart cancel a running pop before its callback
        // fires.
        transform.DOKill();
        for (int index = 0; index < TextList.Length; ++index)
        {
            var setColor = TextList[index].color;
            setColor.a = 1f;
            TextList[index].color = setColor;
        }

        transform.localScale = Vector3.zero;
        
        transform.DOScale(Vector3.one * 1.2f, 0.6f).SetEase(Ease.OutBounce).SetDelay(delay).OnComplete(
            delegate ()
            {
                // Timing from the call is the delay, a 0.6 s pop, a 1 s hold and a 0.3 s shrink,
                // so the callback runs after delay + 1.9 s.
                transform.DOScale(Vector3.zero, 0.3f).SetDelay(1f)
                   .OnUpdate(() =>
                   {
                       for (int index = 0; index < TextList.Length; ++index)
                       {
                           var setColor = TextList[index].color;
                           // Alpha equals the shrinking scale, for example 0.6 at scale 0.6, and
                           // reaches 0 as the text vanishes.
                           setColor.a = transform.localScale.x;
                           TextList[index].color = setColor;
                       }
                   })
                       .OnComplete(() =>
                       {
                           gameObject.SetActive(false);
                           if (callback != null)
                           {
                               callback.Invoke();
                           }
                       });
            });

        if (FadeBackground != null)
        {
            FadeBackground.gameObject.SetActive(true);
            var setColor = FadeBackground.color;
            setColor.a = 0f;
            FadeBackground.color = setColor;

            // The background fades to half opacity without the pop delay, then fades out a second
            // after that.
            FadeBackground.DOFade(0.5f, 0.6f).OnComplete(() =>
            {
                FadeBackground.DOFade(0f, 0.27f).SetDelay(1f);
            });
        }
    }

    public void StopEffect()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
