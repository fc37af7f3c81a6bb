/*
 * Dialogue graph asset; GetRoot returns the first node whose "input" port is unconnected, cast to
 * DialogueSentence, or null.
 */
using UnityEngine;
using XNode;

[CreateAssetMenu(fileName = "New Dialogue", menuName = "LT/Data/Dialogue")]
public class Dialogue : NodeGraph {
    public DialogueSentence GetRoot() {
        foreach (Node node in nodes) {
            if (!node.GetInputPort("input").IsConnected) {
                return node as DialogueSentence;
            }
        }
        
        return null;
    }
}
