using UnityEngine;
using UnityEngine.Events;
using System;

[Serializable]
public class Alert : DeclaredData {
    [Serializable]
    public struct SchoolSize {
        public bool small;
        public bool medium;
        public bool big;
    }

    public int id;
    [TextArea]
    public string situation;
    public string alertType;
    public bool inappropriate;
    public string ambient;
    public int points;
    public Product[] products;
    [TextArea]
    public string details;
    [TextArea]
    public string hint;
    public SchoolSize schoolSize;

    [NonSerialized] public UnityEvent onActived = new UnityEvent();
    [NonSerialized] public UnityEvent onSolved = new UnityEvent();
    [NonSerialized] public UnityEvent onPlanning = new UnityEvent();
    [NonSerialized] public UnityEvent onProductSelect = new UnityEvent();

    public bool activated { get; private set; }
    public bool solved { get; private set; }
    public bool isPlanning { get; private set; }
    public bool isApproved { get; private set; }
    /// <summary>
    /// 1-based index into products; 0 means no product chosen.
    /// </summary>
    public int currentProduct { get; private set; }

    public void Active() {
        activated = true;
        onActived.Invoke();
    }

    public void Solve() {
        solved = true;
        onSolved.Invoke();
    }

    public void Planning() {
        isPlanning = true;
        onPlanning.Invoke();
    }

    public void Unplanning() {
        isPlanning = false;
        onPlanning.Invoke();
    }

    public void Approve() {
        isApproved = true;
    }

    public void SetProduct(int value) {
        currentProduct = value;
        onProductSelect.Invoke();
    }

    public Product GetCurrentProduct() {
        return currentProduct > 0 ? products[currentProduct - 1] : null;
    }

    public override string GetDeclaredTitle() {
        return situation;
    }

    public override void ResetStates() {
        base.ResetStates();
        activated = false;
        solved = false;
        isPlanning = false;
        isApproved = false;
        currentProduct = 0;
    }
}
