/*
 * Spawns its prefab at the spawn point whenever the completion result changes, using this object's
 * own Transform when no spawn point is assigned.
 */
using UnityEngine;

public class CTRLSpawn : CTRL
{
    [SerializeField]
    GameObject prefab;

    [SerializeField]
    Transform _spawnPoint;

    protected Transform spawnPoint
    {
        get
        {
            if (!_spawnPoint)
            {
                _spawnPoint = this.gameObject.GetComponent<Transform>();
            }

            return _spawnPoint;
        }
    }

    protected override void OnComplete()
    {
        Instantiate(prefab, spawnPoint.position, spawnPoint.rotation);
    }
}
