/*
 * Plays an Animator state by name after an optional delay, using a coroutine that waits the given
 * seconds before playing the hashed state.
 */
using UnityEngine;
using System.Collections;

/// <summary> For play animation with delay time </summary>
public class AnimatorDelay : MonoBehaviour 
{
    private Animator mAnimator;

    private void Awake()
    {
        mAnimator = GetComponent<Animator>();
    }

    public void Play(string animeName, float delayTime)
    {
        StartCoroutine(CRPlay(animeName, delayTime));
    }

    private IEnumerator CRPlay(string animeName, float delayTime)
    {
        // With a zero or negative delay the state plays within the Play call itself.
        if(delayTime > 0f)
        {
            yield return new WaitForSeconds(delayTime);
        }

        mAnimator.Play(Animator.StringToHash(animeName));
    }
}
