/*
 * Asset listing a name for each phase, with a description and an objective each edited in
 * 3-to-8-line text areas.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Phases Descriptions", menuName = "LT/Data/PhasesDescriptions")]
public class PhasesDescriptions : ScriptableObject {
    [System.Serializable] public struct PhaseInfo {
        public string name;
        [TextArea(3, 8)]
        public string description;
        [TextArea(3, 8)]
        public string objective;
    }

    public PhaseInfo[] phases;
}
