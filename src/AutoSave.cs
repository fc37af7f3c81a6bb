/*
 * On Awake, loads the current save slot when loading is enabled and nothing has been loaded yet.
 */
using UnityEngine;

public class AutoSave : MonoBehaviour
{
	[SerializeField] bool save = true; 
	[SerializeField] bool load = true;

	void Awake()
	{
		if (!SaveManager.IsLoaded() && load) SaveManager.Load();
	}

	void OnDestroy()
	{
	}

	void OnDisable()
	{ 
	}
}
