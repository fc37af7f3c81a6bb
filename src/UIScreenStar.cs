/*
 * Star pickup dialog. Once save data is loaded, it listens to every star's onTryPickup; a pickup
 * attempt stores the star and shows the screen, and Prepare shows the running count. ReadCard and
 * CollectStar both pick the star up and hide the screen, and ReadCard also opens the letter
 * details for the star's index.
 */
using TMPro;
using UnityEngine;

public class UIScreenStar : UIScreen
{
    [SerializeField] private StarDB stars;

    [SerializeField] private TextMeshProUGUI amountLabel1;
    [SerializeField] private TextMeshProUGUI amountLabel2;

    private Star currentStar;

    public void ReadCard()
    {
        CollectStar();

        // currentStar must still be set here; it is cleared only in HideComplete.
        int index = System.Array.IndexOf(stars.pickables, currentStar);
        InvokeScreen<UIScreenLettersDetails>().SetValue(index);
    }

    public void CollectStar()
    {
        currentStar.Pickup();
        Hide();
    }

    protected override void Prepare()
    {
        base.Prepare();
        backgroundOpacity = 0.9f;

        int collected = 0;
        for (int i = 0; i < stars.pickables.Length; i++)
        {
            if (stars.pickables[i].picked)
                collected++;
        }

        // Counts the star about to be taken: with 2 of 10 picked, both labels read "3 de 10".
        amountLabel1.text = amountLabel2.text = (collected + 1) + " de " + stars.pickables.Length;
    }

    protected override void HideComplete()
    {
        base.HideComplete();
        currentStar = null;
    }

    private void Start()
    {
        if (SaveManager.IsLoaded())
        {
            OnLoad();
        }

        // Removing before adding keeps OnLoad from being subscribed twice.
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SaveManager.onLoad -= OnLoad;
        for (int i = 0; i < stars.pickables.Length; i++)
        {
            stars.pickables[i].onTryPickup.RemoveListener(OnTryPickup);
        }
    }

    private void OnLoad()
    {
        for (int i = 0; i < stars.pickables.Length; i++)
        {
            stars.pickables[i].onTryPickup.AddListener(OnTryPickup);
        }
    }

    private void OnTryPickup(PickableData pickableData)
    {
        currentStar = pickableData as Star;
        Show();
    }
}
