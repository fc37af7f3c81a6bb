using UnityEngine;

/// <summary>
/// Animator state behaviour that waits a random time then sets "id" to a random animation index.
/// </summary>
public class RandomAni : StateMachineBehaviour
{

    public int qtdAnim;
    public float tempAnimMin;
    public float tempAnimMax;
    private float tempAnim ;
    private float supTemp = 0;
    private bool activeChange;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        activeChange = true;

        supTemp = 0;
        // Delay is re-rolled on each entry into the state.
        tempAnim = Random.Range (tempAnimMin, tempAnimMax);

        // -1 resets the choice so a transition on "id" waits for the new pick.
        animator.SetInteger ("id", -1);
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (activeChange) {
            supTemp += Time.deltaTime;
            if (supTemp >= tempAnim) {
                // Int Range excludes qtdAnim, so ids run 0 to qtdAnim-1; qtdAnim 0 always gives 0.
                int idA = Random.Range (0, qtdAnim);
                animator.SetInteger ("id", idA);
                // Picks only once per state entry.
                activeChange = false;
            }
        }
    }
}
