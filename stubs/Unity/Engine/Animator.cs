// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour: parameters kept, no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the parameters the game sets (a trigger stays set until ResetTrigger, as in Unity) and a
    /// state info per layer that a host sets with SetCurrentAnimatorStateInfo. Nothing plays: a host
    /// calls a StateMachineBehaviour's OnStateEnter/OnStateUpdate itself when it wants them.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public float speed { get; set; } = 1f;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>A trigger is a bool that stays true until ResetTrigger (nothing consumes it here); read it with GetBool.</summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => states.TryGetValue(layerIndex, out var s) ? s : default;

        /// <summary>Stand-in only (not Unity's): the host sets what GetCurrentAnimatorStateInfo returns for a layer.</summary>
        public void SetCurrentAnimatorStateInfo(int layerIndex, AnimatorStateInfo info) => states[layerIndex] = info;
    }

    /// <summary>A plain value; a host builds one with an object initializer, e.g. new AnimatorStateInfo { normalizedTime = 0.5f }.</summary>
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public float length { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
