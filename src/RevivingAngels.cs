/*
 * Plays a revive effect on demand: ReviveBunny activates the object and fires the Revive trigger,
 * then OnAnimationEnded tells PlayerController and hides the object five seconds later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RevivingAngels : MonoBehaviour
{
    public static RevivingAngels instance;

    private const float DELAY_TO_DISABLE = 5f;

    private Animator animator;

    private void Awake()
    {
        instance = this;

        animator = GetComponent<Animator>();

        // Starts hidden until ReviveBunny is called.
        Disable();
    }


    public void ReviveBunny()
    {
        // Cancels a pending delayed hide, so a revive started within five seconds of the last one
        // isn't cut off.
        StopAllCoroutines();

        Enable();

        // Play the revive animation
        animator.SetTrigger("Revive");
    }

    /// <summary>
    /// On revive animation ended.
    /// </summary>
    public void OnAnimationEnded()
    {
        PlayerController.instance.OnReviveAnimationEnded();

        StartCoroutine(Disable_Coroutine());
    }


    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    IEnumerator Disable_Coroutine()
    {
        yield return new WaitForSeconds(DELAY_TO_DISABLE);
        Disable();
    }
}
