/*
 * Plays sound clips at chosen points of an animator state's cycle. Each data entry holds a
 * normalized time within one loop and a set of clips. One clip is picked at random when playback
 * crosses that time. Each update compares the previous and current position in the cycle, then
 * stores the current one for the next frame.
 */
using UnityEngine;

public class AnimationSoundByTimeBehaviour : StateMachineBehaviour
{
    [System.Serializable]
    public class AnimationSoundData {
        public float normalizedTime;
        public AudioClip[] randomClips;
    }

    [SerializeField] private AnimationSoundData[] data;
    [SerializeField] private UnityEngine.Audio.AudioMixerGroup mixerGrp;

    private float previousNormalizedTime;
    private AudioSource source;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Only the fractional part is kept, so 2.3 loops in becomes 0.3. Marks before the entry
        // point then do not fire on the first update.
        previousNormalizedTime = stateInfo.normalizedTime - (int)stateInfo.normalizedTime;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        float normalizedTime = stateInfo.normalizedTime - (int)stateInfo.normalizedTime;

        // For example, with last time 0.9 and current 0.1, marks at 0.95 and 0.05 play but 0.5
        // does not.
        for (int i = 0; i < data.Length; i++) {
            // Fires each mark passed strictly between last frame's time and this frame's; on a wrap
            // to the next cycle, the marks after last frame's time and those before this frame's.
            if (normalizedTime < previousNormalizedTime
                    ? data[i].normalizedTime > previousNormalizedTime || data[i].normalizedTime < normalizedTime
                    : data[i].normalizedTime > previousNormalizedTime && data[i].normalizedTime < normalizedTime) {
                // The AudioSource is added on the first sound and then reused.
                if (!source) {
                    source = animator.gameObject.AddComponent<AudioSource>();
                    source.outputAudioMixerGroup = mixerGrp;
                }

                AudioClip clip = data[i].randomClips[Random.Range(0, data[i].randomClips.Length)];
                source.PlayOneShot(clip);
            }
        }
        
        previousNormalizedTime = normalizedTime;
    }
}
