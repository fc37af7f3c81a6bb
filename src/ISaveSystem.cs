/*
 * A base component for objects that can be saved under a string ID. It registers itself with
 * SaveSystem.instance on Awake and unregisters on OnDestroy. When the ID is empty, Reset or
 * OnValidate in the editor fills it with a new GUID.
 */
using System;
using UnityEngine;
public abstract class ISaveSystem<T> : MonoBehaviour, ISave {
	public string ID;
	
	public abstract void Load(object parametro);
	public abstract object Save();

	public System.Type GetGenericType() { return typeof(T); }
	public string GetID() { return ID; }

	void OnValidate()
	{
		if (string.IsNullOrEmpty(ID))
			ID = System.Guid.NewGuid().ToString();
	}

	protected virtual void Awake()
	{
		SaveSystem.instance.AddListener(this);
	}

	void OnDestroy()
	{
		SaveSystem.instance.RemoveListener(this);

	}

	void Reset()
	{
		if (string.IsNullOrEmpty(ID))
			ID = System.Guid.NewGuid().ToString();
	}
}
