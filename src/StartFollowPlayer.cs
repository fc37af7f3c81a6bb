/*
 * Waits until MovePlayer.current exists, glides from its start position onto that player over 1.5
 * seconds, then becomes the player's child.
 */
using System.Collections;
using UnityEngine;

public class StartFollowPlayer : MonoBehaviour {
    private IEnumerator Start() {
        while (MovePlayer.current == null) {
            yield return null;
        }
        
        Transform playerT = MovePlayer.current.transform;
        
        Transform trans = GetComponent<Transform>();

        float initTime = Time.time;
        Vector3 initPosition = trans.position;
        float duration = 1.5f;
        
        while (true) {
            // This is the fraction of time elapsed, capped at 1, so 0.75 seconds gives 0.5. The
            // player's position is read each frame, so a moving player is still reached.
            float t = Mathf.Min(1, (Time.time - initTime) / duration);

            trans.position = Vector3.Lerp(initPosition, playerT.position, t);
            
            if (t >= 1) {
                break;
            }

            yield return null;
        }
        
        trans.SetParent(playerT);
    }
}
