/*
 * Pooled score text that Play labels, moves from a start to a target position over 0.8 s, and
 * returns to the pool on arrival.
 */
using UnityEngine;
using DG.Tweening;
using AFramework;

/// <summary> For UI score effect when show combo score </summary>
public class ScoreTextEffect : PooledObject
{
    public TextMesh[] TextList;

    public void Play(Vector3 pos, Vector3 targetPos, string text)
    {
        gameObject.SetActive(true);
        // Cancels any move left over from earlier use.
        transform.DOKill();
        for (int index = 0; index < TextList.Length; ++index)
        {
            TextList[index].text = text;
        }
        transform.position = pos;
        transform.DOMove(targetPos, 0.8f).OnComplete(() =>
        {
            ReturnToPool();
        });
    }
}
