/*
 * One state of an FSM: a name, its owning FSM, a table of named transitions and a list of actions.
 * Transitions map an event id to a destination state; a duplicate id is logged and ignored, and an
 * unknown id yields null. SendEvent hands event ids to the owning FSM.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "FSM", menuName = "IA/FSMState", order = 0)]
public class FSMState : ScriptableObject
{
    private readonly string name;
    private readonly FSM owner;
    private readonly Dictionary<string, FSMState> transitionMap;

    private List<FSMAction> actions;

    public FSMState(string name, FSM owner)
    {
        this.name = name;
        this.owner = owner;
        this.transitionMap = new Dictionary<string, FSMState>();
        this.actions = new List<FSMAction>();
    }

    public FSM GetOwner()
    {
        return owner;
    }

    public void AddTransition(string id, FSMState destinationState)
    {
        if (transitionMap.ContainsKey(id))
        {
            Debug.LogError(string.Format("estado {0} já contém a transição para {1}", name, id));
            return;
        }
        transitionMap[id] = destinationState;
    }

    public FSMState GetTransition(string eventId)
    {
        if(transitionMap.ContainsKey(eventId))
        {
            return transitionMap[eventId];
        }
        return null;
    }

    public void AddAction(FSMAction action)
    {
        if (actions.Contains(action))
        {
            Debug.LogWarning("Este estado já contém esta acao" + action);
            return;
        }

        // An action owned by another state is still added after the warning; only an action
        // already in the list is rejected.
        if (action.GetOwner() != this)
        {
            Debug.LogWarning("Este estado não possui" + action);
        }
        actions.Add(action);
    }

    public IEnumerable<FSMAction> GetActions()
    {
        return actions;
    }

    public void SendEvent(string eventId)
    {
        owner.SendEvent(eventId);
    }

    public string getName()
    {
        return name;
    }
}
