/*
 * Drops this object onto the ground below a reference point on Awake; Apply can be called again
 * later.
 */
using UnityEngine;

public class PositionInGround : MonoBehaviour
{
    [SerializeField] Transform startTracing;
    [SerializeField] Vector3 offset;
    [SerializeField] LayerMask groundMask;

    private void Awake()
    {
        Apply();
    }

    public void Apply()
    {
        // The ray starts at startTracing plus offset and reaches 10 units down, hitting only
        // groundMask; on a miss the object stays put.
        if (Physics.Raycast(startTracing.position + offset, Vector3.down, out var hit, 10f, groundMask))
        {
            transform.position = hit.point;
        }
    }
}
