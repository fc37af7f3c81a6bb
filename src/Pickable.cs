/*
 * Drives the scene object for one pickable data asset. Start runs OnLoad at once if a save is
 * already loaded and subscribes to SaveManager.onLoad for later loads. OnLoad hides the object
 * when the data is picked and otherwise listens for onPicked, which spawns the particle, hides the
 * object and raises onPickup. Pick only starts a pickup attempt.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Pickable<T> : MonoBehaviour where T : PickableData{
    [SerializeField]
    protected T data;
    [SerializeField]
    GameObject pickupParticle;

    [SerializeField]
    bool dispatchInAwake = true;
    [SerializeField]
    Vector3 offsetParticle = new Vector3(0f, 1f, 0f);

    [SerializeField]
    public UnityEvent onPickup;

    public T GetData() {
        return data;
    }

    public virtual void Explode() {
        // The particle keeps its prefab rotation and spawns offsetParticle away from the object's
        // position.
        Instantiate(pickupParticle, transform.position + offsetParticle, pickupParticle.transform.rotation);
        gameObject.SetActive(false);
        onPickup.Invoke();
    }
    
    public virtual void Pick() {
        if(GetData())
            GetData().TryPickup();
    }

    protected virtual void Start(){
        if(SaveManager.IsLoaded()) {
            OnLoad();
        }
        // Removing first keeps a repeated Start from subscribing twice.
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;
    }

    protected virtual void OnDestroy()
    {
        if(data) data.onPicked.RemoveListener(OnPickup);
        SaveManager.onLoad -= OnLoad;
    }

    /// <summary>
    /// Guards against callbacks arriving after the object was destroyed, because the static onLoad
    /// event can fire late, and against a pickup with no data, which its subclass hides.
    /// </summary>
    protected virtual void OnLoad() {
        if(!this || !data) return;
        if(data.picked) {
            data.onPicked.RemoveListener(OnPickup);
        } else {
            data.onPicked.RemoveListener(OnPickup);
            data.onPicked.AddListener(OnPickup);
        }

        gameObject.SetActive(!data.picked);
    }

    void OnPickup(PickableData pickableData){
        Explode();
    } 
}
