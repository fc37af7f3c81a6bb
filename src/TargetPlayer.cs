/*
 * Click target that asks MovePlayer.current to walk to a point and reports the outcome through
 * events. onRequest fires on an accepted click, onComplete when that movement finishes, and
 * onCancel when the movement changes before that. Start waits for MovePlayer.current to exist
 * before subscribing, and OnDestroy unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Collider))]
public class TargetPlayer : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Transform spawnPrefabInPoint;

    public UnityEvent activeReaction = new UnityEvent();
    
    private float contactArea;

    [SerializeField]
    private Transform targetTransform;

    [SerializeField]
    private Transform targetLookTransform;

    /// <summary>
    /// Set only by this target's own click, so movement events from moves started elsewhere are
    /// ignored.
    /// </summary>
    private bool wasClicked;

    [SerializeField]
    private UnityEvent onRequest;
    
    [SerializeField]
    private UnityEvent onCancel;
    
    [SerializeField]
    private UnityEvent onComplete;
    
    private IEnumerator Start()
    {
        while (!MovePlayer.current)
        {
            yield return null;
        }

        MovePlayer.current.onComplete.AddListener(OnMovementComplete);
        MovePlayer.current.onChange.AddListener(OnMovementChange);
    }
    
    void OnDestroy()
    {
        if (!MovePlayer.current)
        {
            return;
        }

        MovePlayer.current.onComplete.RemoveListener(OnMovementComplete);
        MovePlayer.current.onChange.RemoveListener(OnMovementChange);
    }
    
    void OnMovementComplete()
    {
        if (wasClicked)
        {
            // Cleared before invoking, so each request ends in exactly one onComplete or onCancel.
            wasClicked = false;
            onComplete.Invoke();
        }
    }
    
    void OnMovementChange()
    {
        if (wasClicked)
        {
            wasClicked = false;
            onCancel.Invoke();
        }
    }
    
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        // Rejects a click pressed more than 2 s ago in unscaled time, or one that moved over 160
        // pixels from its press point, which filters out long presses and drags.
        if (Time.unscaledTime - pointerEventData.clickTime > 2f || Vector2.Distance(pointerEventData.position, pointerEventData.pressPosition) > 160)
        {
            return;
        }

        MovePlayer player = MovePlayer.current;

        // A fixed targetTransform overrides the clicked point; without one, the raycast hit
        // position is used.
        Vector3 target = targetTransform ? targetTransform.position : pointerEventData.pointerCurrentRaycast.worldPosition;

        // No move is requested when IsMinDistance reports the target as already close enough.
        if (player.IsMinDistance(target))
        {
            return;
        }

        player.MoveTo(target, targetLookTransform ? targetLookTransform.position : target);
        // Set after MoveTo, so a change event raised by this MoveTo call is not counted as a
        // cancel of this request.
        wasClicked = true;
        onRequest.Invoke();
        
        // An optional prefab is spawned at the target point.
        if (spawnPrefabInPoint)
            Instantiate(spawnPrefabInPoint, target, Quaternion.identity);
    }
}
