/*
 * Plays an Animator state by name after an optional delay, through a coroutine that uses the
 * Animator cached in Awake.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class AnimatorDelay : MonoBehaviour
{
    private Animator mAnimator;

    private void Awake()
    {
        this.mAnimator = GetComponent<Animator>();
    }

    public void Play(string animeName, float delayTime)
    {
        this.StartCoroutine(this.CRPlay(animeName, delayTime));
    }

    private IEnumerator CRPlay(string animeName, float delayTime)
    {
        // A zero or negative delay skips the wait, so the state plays during the Play call itself.
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        mAnimator.Play(Animator.StringToHash(animeName));
    }
}
