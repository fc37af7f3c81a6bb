/*
 * Serializable product option of an alert, with price, quality, reputation and nf, plus a quote
 * state whose every change raises onState. The title getters index fixed label arrays, so quality
 * must be 0 to 3 and reputation 0 or 1.
 */
using UnityEngine.Events;
using System;

[Serializable]
public class Product {
    public int id;
    public int price;
    public int quality;
    public int reputation;
    public bool nf;

    public enum STATE {EMPTY, QUOTED}
    public STATE state { get; private set; }
    [NonSerialized] public UnityEvent onState = new UnityEvent();
    public void SetState(STATE value) {
        state = value;
        onState.Invoke();
    }

    readonly string[] qualityTitle = new string[]{"", "RUIM", "MÉDIA", "ÓTIMA"};
    readonly string[] reputationTitle = new string[]{"MÁ", "BOA"};
    readonly string[] nfTitle = new string[]{"NÃO", "SIM"};

    public string getQualityTitle() {
        return qualityTitle[quality];
    }

    public string getReputationTitle() {
        return reputationTitle[reputation];
    }

    public string getNFTitle() {
        return nfTitle[nf? 1: 0];
    }
}
