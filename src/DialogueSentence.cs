/*
 * A node of a dialogue graph holding its sentence data and one output port per answer.
 */
using System;
using XNode;

public class DialogueSentence : Node
{
    [Serializable]
    public class Connection {
        
    }

    [Input(ShowBackingValue.Unconnected)] public Connection input;
    public DialogueSentenceData data;
    [Output(instancePortList = true)] public string[] answers;

    public DialogueSentence GetNextSentence(int option) {
        // Answer ports are named "answers " plus the index, so option 2 reads "answers 2".
        string port = "answers " + option;

        NodePort outputPort = GetOutputPort(port);

        if (outputPort == null) {
            return null;
        }

        // Returns null for an answer that leads nowhere; otherwise only the first connection is
        // followed.
        if (outputPort.ConnectionCount == 0 || outputPort.GetConnection(0) == null) {
            return null;
        }

        return outputPort.GetConnection(0).node as DialogueSentence;
    }
}
