/*
 * Destroys the assigned target, or this object when none is set, once the particle system's main
 * duration has passed after Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestroyParticle : MonoBehaviour
{
    [SerializeField] private GameObject target;

    private void Start()
    {
        if (target == null)
        {
            target = gameObject;
        }

        Destroy(target, GetComponent<ParticleSystem>().main.duration);
    }
}
