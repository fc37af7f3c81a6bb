/*
 * A base for saveable components keyed by a serialized ID. Awake loads any data SaveManager
 * already holds for that ID and then registers the component for later loads and saves, and
 * OnDestroy unregisters it.
 */
using System;
using UnityEngine;

public abstract class SaveBase<T> : MonoBehaviour, ISaveBase
{
	/// <summary>
	/// The context menu always replaces the ID, while Reset fills it only when it is empty.
	/// </summary>
	[ContextMenuItem("Generate ID", "GenerateID")]
	[SerializeField] string ID;

	public abstract void Load(object parametro); 
	public abstract object Save();

	public string GetID() { return ID; }
	public System.Type GetGenericType() { return typeof(T); }
	protected virtual void GenerateID(){ 
		ID = Guid.NewGuid().ToString();
	}

	protected virtual void Awake()
	{
		if(SaveManager.IsLoaded()) this.Load(SaveManager.GetDataByObject(this));
		SaveManager.Register(this);
	}

	protected virtual void OnDestroy()
	{
		SaveManager.UnRegister(this);
	}

	protected virtual void Reset() {
		if(string.IsNullOrEmpty(ID))
		this.GenerateID();
	}
}
