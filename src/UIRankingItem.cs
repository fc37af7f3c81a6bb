/*
 * Displays one leaderboard row in four text labels. The int overload turns the rank into a string
 * with a trailing º and turns both numbers into strings. Note that value goes to valueLabel and
 * numScores to numValueLabel.
 */
using UnityEngine;
using TMPro;

public class UIRankingItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI positionLabel;
    [SerializeField]
    private TextMeshProUGUI nameLabel;
    [SerializeField]
    private TextMeshProUGUI numValueLabel;
    [SerializeField]
    private TextMeshProUGUI valueLabel;

    public void SetColor(Color color)
    {
        // One color is applied to all four labels at once.
        positionLabel.color = nameLabel.color = numValueLabel.color = valueLabel.color = color;
    }

    public void SetValue(int position, string name, int value, int numScores)
    {
        SetValue(position + "º", name, value.ToString(), numScores.ToString());
    }

    public void SetValue(string position, string name, string value, string numScores)
    {
        positionLabel.text = position;
        nameLabel.text = name;
        valueLabel.text = value;
        numValueLabel.text = numScores;
    }
}
