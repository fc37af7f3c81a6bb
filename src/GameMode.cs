/*
 * Holds the game's persistent progress as a singleton and converts it to and from a SaveData
 * snapshot through SaveBase. Save copies each chosen alert's flags and product states, plus star,
 * document and tip flags indexed by database position. Load starts a new game when there is no
 * data or no alert entries; otherwise it replays saved flags by calling Active, Pickup, Solve and
 * related methods on the database objects.
 */
using System;
using UnityEngine;

public class GameMode : SaveBase<GameMode.SaveData>
{
    /// <summary>
    /// Root record returned by Save and cast back in Load; a null or empty alert array is treated
    /// as no save.
    /// </summary>
    [Serializable]
    public struct SaveData
    {
        public AlertSaveData[] alertSaveDatas;
        public StarSaveData[] starSaveDatas;
        public DocumentSaveData[] documentSaveDatas;
        public TipSaveData[] tipSaveDatas;
    }

    /// <summary>
    /// Per-alert record keyed by alert id; states holds one Product.STATE per product, in the
    /// alert's products order.
    /// </summary>
    [Serializable]
    public struct AlertSaveData
    {
        public int id;
        public bool activated;
        public bool solved;
        public bool picked;
        public bool isPlanning;
        public bool isApproved;
        public bool declared;
        public int currentProduct;
        public Product.STATE[] states;
    }

    /// <summary>
    /// Document record whose id is its index in documentDB.pickables; version and pickedVersion are
    /// restored as stored.
    /// </summary>
    [Serializable]
    public struct DocumentSaveData
    {
        public int id;
        public int version;
        public int pickedVersion;
        public bool picked;
        public bool declared;
        public int[] assigns;
    }

    /// <summary>
    /// Star and tip records also use the database index as id, and Load reads them back by
    /// position.
    /// </summary>
    [Serializable]
    public struct StarSaveData
    {
        public int id;
        public bool used;
        public bool picked;
    }

    [Serializable]
    public struct TipSaveData
    {
        public int id;
        public bool picked;
    }

    [SerializeField]
    Alert.SchoolSize schoolSize = new Alert.SchoolSize {
        medium = true,
    };

    /// <summary>
    /// Number of alerts kept in a new game; if the database holds fewer, none are removed and all
    /// are activated.
    /// </summary>
    [SerializeField]
    int numberOfAlerts = 100;
    [SerializeField]
    AlertDB alertDB;
    [SerializeField]
    StarDB starDB;
    [SerializeField]
    DocumentDB documentDB;
    [SerializeField]
    TipDB tipDB;

    /// <summary>
    /// Alerts chosen for this game, set by NewGame or LoadGame; Save iterates this array, so one of
    /// them must run before saving.
    /// </summary>
    Alert[] alerts;

    static GameMode _current = null;
    /// <summary>
    /// On first access with none registered, instantiates the Resources prefab at Prefabs/GameMode,
    /// and adds a GameMode to a new GameObject if that prefab has no GameMode component.
    /// </summary>
    public static GameMode current
    {
        get
        {
            if (_current == null)
            {
                _current = Instantiate(Resources.Load<GameObject>("Prefabs/GameMode")).GetComponent<GameMode>();

                if (_current == null)
                {
                    _current = new GameObject().AddComponent<GameMode>();
                }
            }

            return _current;
        }
    }

    /// <summary>
    /// A second instance destroys its own GameObject and returns before base.Awake, so only the
    /// registered instance keeps running.
    /// </summary>
    protected override void Awake()
    {
        if (_current != null & _current != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _current = this;

        base.Awake();
    }

    /// <summary>
    /// A null payload or one with no alert entries starts a new game; otherwise the cast requires
    /// data to be a boxed SaveData.
    /// </summary>
    public override void Load(object data)
    {
        if (data == null)
        {
            NewGame();
            return;
        }

        SaveData savedata = (SaveData)data;

        if (savedata.alertSaveDatas == null || savedata.alertSaveDatas.Length == 0)
        {
            NewGame();
        }
        else
        {
            LoadGame(savedata);
        }
    }

    public override object Save()
    {
        AlertSaveData[] alertSaveDatas = new AlertSaveData[alerts.Length];
        StarSaveData[] starSaveDatas = new StarSaveData[starDB.pickables.Length];
        DocumentSaveData[] documentSaveDatas = new DocumentSaveData[documentDB.pickables.Length];
        TipSaveData[] tipSaveDatas = new TipSaveData[tipDB.pickables.Length];

        // Product states go into a new array per alert, in product order, so LoadGame can restore
        // them by index.
        for (int i = 0; i < alerts.Length; i++)
        {
            Product.STATE[] states = new Product.STATE[alerts[i].products.Length];

            for (int j = 0; j < alerts[i].products.Length; j++)
            {
                states[j] = alerts[i].products[j].state;
            }

            alertSaveDatas[i] = new AlertSaveData
            {
                id = alerts[i].id,
                activated = alerts[i].activated,
                picked = alerts[i].picked,
                solved = alerts[i].solved,
                currentProduct = alerts[i].currentProduct,
                isPlanning = alerts[i].isPlanning,
                isApproved = alerts[i].isApproved,
                declared = alerts[i].declared,
                states = states,
            };
        }

        // Star, document and tip ids are loop indexes, not the items' own ids, so reloading
        // depends on the database order staying the same.
        for (int i = 0; i < starDB.pickables.Length; i++)
        {
            starSaveDatas[i] = new StarSaveData
            {
                id = i,
                picked = starDB.pickables[i].picked,
                used = starDB.pickables[i].used,
            };
        }

        for (int i = 0; i < documentDB.pickables.Length; i++)
        {
            documentSaveDatas[i] = new DocumentSaveData
            {
                id = i,
                picked = documentDB.pickables[i].picked,
                declared = documentDB.pickables[i].declared,
                assigns = documentDB.pickables[i].assigns,
                version = documentDB.pickables[i].version,
                pickedVersion = documentDB.pickables[i].pickedVersion
            };
        }

        for (int i = 0; i < tipDB.pickables.Length; i++)
        {
            tipSaveDatas[i] = new TipSaveData
            {
                id = i,
                picked = tipDB.pickables[i].picked,
            };
        }

        return new SaveData
        {
            alertSaveDatas = alertSaveDatas,
            starSaveDatas = starSaveDatas,
            documentSaveDatas = documentSaveDatas,
            tipSaveDatas = tipSaveDatas,
        };
    }

    void NewGame()
    {
        alertDB.ResetStatus();
        starDB.ResetStatus();
        documentDB.ResetStatus();
        tipDB.ResetStatus();

        System.Collections.Generic.List<Alert> allAlerts = new System.Collections.Generic.List<Alert>();
        allAlerts.AddRange(alertDB.pickables);

        // E.g. 120 alerts with numberOfAlerts 100 gives amountRemove 20, so 20 random entries are
        // dropped; a negative value skips the loop.
        int amountRemove = allAlerts.Count - numberOfAlerts;

        for (int i = 0; i < amountRemove; i++)
        {
            // Integer Random.Range excludes the upper bound, so the index always lies within the
            // shrinking list.
            allAlerts.RemoveAt(UnityEngine.Random.Range(0, allAlerts.Count));
        }

        for (int i = 0; i < allAlerts.Count; i++)
        {
            allAlerts[i].Active();
        }

        alerts = allAlerts.ToArray();
    }

    /// <summary>
    /// Rebuilds alerts from saved ids in saved order, re-running each saved flag's method in the
    /// fixed order activate, pick up, solve, plan, approve, declare.
    /// </summary>
    void LoadGame(SaveData savedata)
    {
        alerts = new Alert[savedata.alertSaveDatas.Length];
        for (int i = 0; i < savedata.alertSaveDatas.Length; i++)
        {
            AlertSaveData alertSaveData = savedata.alertSaveDatas[i];

            Alert alert = alertDB.GetAlertByID(alertSaveData.id);

            if (alertSaveData.activated)
            {
                alert.Active();
            }

            if (alertSaveData.picked)
            {
                alert.Pickup();
            }

            if (alertSaveData.solved)
            {
                alert.Solve();
            }

            if (alertSaveData.isPlanning)
            {
                alert.Planning();
            }

            if (alertSaveData.isApproved)
            {
                alert.Approve();
            }

            if (alertSaveData.declared)
            {
                alert.Declare();
            }

            alert.SetProduct(alertSaveData.currentProduct);

            alerts[i] = alert;

            // Only the overlap of saved states and current products is applied; e.g. 3 saved
            // states and 5 products restores the first 3.
            for (int j = 0; j < Mathf.Min(alert.products.Length, alertSaveData.states.Length); j++)
            {
                alert.products[j].SetState(alertSaveData.states[j]);
            }
        }

        // A missing star, document or tip array resets that database instead of loading it.
        if (savedata.starSaveDatas != null)
        {
            for (int i = 0; i < savedata.starSaveDatas.Length; i++)
            {
                // Only true flags are applied; nothing here clears a flag already set on the star.
                if (savedata.starSaveDatas[i].picked)
                {
                    starDB.pickables[i].Pickup();
                }

                if (savedata.starSaveDatas[i].used)
                {
                    starDB.pickables[i].Use();
                }
            }
        }
        else
        {
            starDB.ResetStatus();
        }

        if (savedata.documentSaveDatas != null)
        {
            for (int i = 0; i < savedata.documentSaveDatas.Length; i++)
            {
                if (savedata.documentSaveDatas[i].picked)
                {
                    documentDB.pickables[i].Pickup();
                }

                if (savedata.documentSaveDatas[i].declared)
                {
                    documentDB.pickables[i].Declare();
                }

                // These three values are overwritten every time, unlike the pick and declare
                // flags.
                documentDB.pickables[i].assigns = savedata.documentSaveDatas[i].assigns;
                documentDB.pickables[i].version = savedata.documentSaveDatas[i].version;
                documentDB.pickables[i].pickedVersion = savedata.documentSaveDatas[i].pickedVersion;
            }
        }
        else
        {
            documentDB.ResetStatus();
        }

        if (savedata.tipSaveDatas != null)
        {
            for (int i = 0; i < savedata.tipSaveDatas.Length; i++)
            {
                if (savedata.tipSaveDatas[i].picked)
                {
                    tipDB.pickables[i].Pickup();
                }
            }
        }
        else
        {
            tipDB.ResetStatus();
        }
    }
}
