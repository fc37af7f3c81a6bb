/*
 * Shows the current player's stored registration details in input fields. Every field is cleared
 * first, so nothing from an earlier player remains.
 */
using TMPro;
using UnityEngine;

public class UIScreenPlayerData : UIScreen
{
    [SerializeField] TMP_InputField nameField;
    [SerializeField] TMP_InputField cpfField;
    [SerializeField] TMP_InputField genreField;
    [SerializeField] TMP_InputField emailField;
    [SerializeField] TMP_InputField positionField;
    [SerializeField] GameObject schoolGroup;
    [SerializeField] TMP_InputField schoolField;
    [SerializeField] TMP_InputField schoolRegionField;
    [SerializeField] TMP_InputField schoolStateField;
    [SerializeField] TMP_InputField schoolInepField;
    [SerializeField] TMP_InputField schoolStudentsField;

    protected override void Prepare()
    {
        base.Prepare();

        Clear();

        // Without a current player, the form stays empty.
        Player player = PlayerManager.GetCurrentPlayer();
        if (player == null)
            return;

        nameField.text = player.name;
        cpfField.text = player.cpf;
        genreField.text = player.genre;
        emailField.text = player.email;

        // The position field is shown only when a position was stored, and the school group only
        // when the school has a name. The texts are assigned either way.
        positionField.gameObject.SetActive(!string.IsNullOrEmpty(player.position));
        positionField.text = player.position;

        schoolGroup.SetActive(!string.IsNullOrEmpty(player.school.name));
        schoolField.text = player.school.name;
        schoolRegionField.text = player.school.city;
        schoolStateField.text = player.school.uf;
        schoolInepField.text = player.school.inep.ToString();
        schoolStudentsField.text = player.school.students.ToString();
    }

    private void Clear()
    {
        // One chained assignment sets every field to the empty string, including fields that may
        // be hidden.
        nameField.text =
        cpfField.text =
        genreField.text =
        emailField.text =

        positionField.text =

        schoolField.text =
        schoolRegionField.text =
        schoolStateField.text =
        schoolInepField.text =
        schoolStudentsField.text =
        string.Empty;
    }
}
