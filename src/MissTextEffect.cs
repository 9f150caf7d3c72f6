/*
 * Drops a miss text into place and hides it a second later. StartEffect makes all text opaque and
 * puts the object 5 units above the position recorded in Awake. After the delay it moves the
 * object down there in 0.2 s. On landing the camera shakes, and a coroutine hides the object after
 * one second and then runs the callback.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using AFramework;

/// <summary> For Show Miss text effect when miss </summary>
public class MissTextEffect : MonoBehaviour
{
    [SerializeField] private TextMesh[] TextList;

    private float mWidth;
    private Vector3 mOriginPos;

    private void Awake()
    {
        Camera mainCamera = Camera.main;
        float height = 2f * mainCamera.orthographicSize;
        mWidth = height * mainCamera.aspect;
        mOriginPos = transform.position;
    }

    public void SetText(string text)
    {
        for (int index = 0; index < TextList.Length; ++index)
        {
            TextList[index].text = text;
        }
    }

    public void StartEffect(Action callback, float delay)
    {
        gameObject.SetActive(true);
        transform.DOKill();
        // Stopping coroutines as well lets a restart cancel a pending hide left by the previous
        // run.
        StopAllCoroutines();
        for (int index = 0; index < TextList.Length; ++index)
        {
            var setColor = TextList[index].color;
            setColor.a = 1f;
            TextList[index].color = setColor;
        }

        transform.position = mOriginPos + new Vector3(0, 5, 0);

        // From the call, the callback runs after delay + 0.2 s + 1 s.
        transform.DOMoveY(mOriginPos.y, 0.2f).SetEase(Ease.Linear).SetDelay(delay).OnComplete(
            delegate ()
            {
                SingletonMono<CameraShake>.instance.Shake(0.07f, 0.3f);
               StartCoroutine(CRDelayFunction(1f, () =>
                {
                    gameObject.SetActive(false);
                    if(callback != null)
                    {
                        callback();
                    }
                }));
            });
    }

    private IEnumerator CRDelayFunction(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    public void StopEffect()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
