/*
 * When its state is entered, freezes the animator. After a random delay, it tweens the animator's
 * speed back to 1 over a random duration.
 */
using DG.Tweening;
using UnityEngine;

public class DelaySpeedBehaviour : StateMachineBehaviour
{
    [SerializeField] private float minDelay;
    [SerializeField] private float maxDelay = 2f;
    [SerializeField] private float minTransitionDuration;
    [SerializeField] private float maxTransitionDuration = 2f;
    private Tween speedTween;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // A tween left from an earlier entry stops, so it cannot lift the new freeze.
        if (speedTween != null) speedTween.Kill();
        animator.speed = 0f;
        
        // With the default ranges, both the delay and the duration fall between 0 and 2 seconds.
        float transitionDuration = Random.Range(minTransitionDuration, maxTransitionDuration);
        float startDelay = Random.Range(minDelay, maxDelay);
        
        speedTween = DOTween.To(() => animator.speed, x => animator.speed = x, 1f, transitionDuration)
            .SetDelay(startDelay);
    }
}
