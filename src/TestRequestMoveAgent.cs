/*
 * Clicking this collider sends the agent to the clicked point and, one frame later, spawns the
 * optional prefab at the agent's path end.
 */
using UnityEngine;
using UnityEngine.AI;

public class TestRequestMoveAgent : MonoBehaviour
{

	[SerializeField] NavMeshAgent agent =	default;
	[SerializeField] Transform spawnPrefabInPoint = default;
	MovePlayer playerMov;

	void Awake(){
		playerMov = agent.gameObject.GetComponent<MovePlayer>();
	}
	void OnMouseDown() {
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// The ray is tested only against this object's own collider, up to 100 units.
		if (GetComponent<Collider>().Raycast (ray, out hit, 100.0F)) {
			agent.SetDestination (hit.point);

			StartCoroutine("WaitFindPath");

		}

		
    }

	System.Collections.IEnumerator WaitFindPath(){
		
		// Waiting one frame lets the agent compute its path before pathEndPosition is read.
		yield return null;

		if(spawnPrefabInPoint)
	    	Instantiate(spawnPrefabInPoint, agent.pathEndPosition, Quaternion.identity);
	}
	 
	 

	
}
