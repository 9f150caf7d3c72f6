/*
 * Pooled expanding ring: Play places the sprite at scale 2 and alpha 0.4, then fades it out over
 * 0.4 s while growing it to 30 over 0.9 s, and returns it to the pool.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

/// <summary> For show an effect when complete ring </summary>
public class RingExplodeEffect : PooledObject 
{
    private SpriteRenderer mRenderer;

    private void Awake()
    {
        mRenderer = GetComponent<SpriteRenderer>();
    }

    public void Play(Vector3 pos)
    {
        transform.position = pos;
        transform.localScale = new Vector3(2f, 2f, 2f);
        Color setColor = mRenderer.color;
        setColor.a = 0.4f;
        mRenderer.color = setColor;

        mRenderer.DOFade(0f, 0.4f);
        transform.DOScale(30f, 0.9f).OnComplete(() =>
        {
            ReturnToPool();
        });
    }
}
