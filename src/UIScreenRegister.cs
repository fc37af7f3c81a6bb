/*
 * Registration form that builds a new player from the typed fields, an optional position and an
 * optional school. It then selects that player, sets its save slot, clears that save and loads the
 * tutorial. A dropdown of earlier registrations, one per distinct name, fills the form from a
 * stored player, and typing in a field resets that choice. Every tracked change revalidates and
 * sets the confirm button, and validation also shows or hides the CPF and e-mail error labels.
 */
using TMPro;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

public class UIScreenRegister : MonoBehaviour
{
    [SerializeField] UIToggleGroupList userSelect;
    [SerializeField] Selectable confirmButton;
    /// <summary>
    /// Maps each dropdown option to its index in PlayerManager.GetPlayers(), because the options
    /// skip repeated names.
    /// </summary>
    List<int> userSelectPlayerIndex = new List<int>();

    [Header("Person Information")]
    [SerializeField] TMP_InputField nameField;
    [SerializeField] TMP_InputField cpfField;
    [SerializeField] TMP_InputField emailField;
    [SerializeField] Toggle genreFemaleToggle, genreMaleToggle;

    [Header("Position Information")]
    [SerializeField] Toggle userPositionToggle;
    [SerializeField] TMP_Dropdown userPosition;

    [Header("School Information")]
    [SerializeField] Toggle schoolToggle;
    [SerializeField] UIInputSearchSchool schoolSelect;
    [SerializeField] TextMeshProUGUI cityLabel, stateLabel, inepLabel, studentsLabel;

    [Header("Scenes")]
    [SerializeField] string nextScene;
    [SerializeField] string prevScene;

    [SerializeField] Transform msgCpfLabel;
    [SerializeField] Transform msgEmailLabel;

    public void CreateUser()
    {
        if (!Validate())
            return;

        // Genre stores the female value when its toggle is on and the male value otherwise.
        // Validate has already required one of the two toggles.
        Player player = new Player()
        {
            name = nameField.text,
            cpf = cpfField.text,
            email = emailField.text,

            genre = genreFemaleToggle.isOn ? "Feminino" : "Masculino",
            position = userPositionToggle.isOn ? userPosition.options[userPosition.value].text : "",

            complete = false
        };

        // The school is read whenever schoolSelect has one, regardless of schoolToggle.
        if (schoolSelect.HasSchool())
        {
            var data = schoolSelect.GetSchool();
            player.school = new School()
            {
                id = schoolSelect.GetSchool().id,
                inep = data.inep,
                name = data.nome,
                city = data.municipioNome,
                uf = data.municipioEstadoSigla,
                students = data.numEstudantes
            };
        }

        PlayerManager.CompleteAllPlayers();

        int playerIndex = PlayerManager.CreatePlayer(player);
        PlayerManager.SelectPlayer(playerIndex);

        // The slot is set to the new player's index before DeleteSave, so the delete runs with
        // that slot selected.
        SaveManager.SetSlot(playerIndex);
        SaveManager.DeleteSave();

        // nextScene is stored under scene-goback, the key the pause menu's help action also writes
        // before loading this tutorial.
        PlayerPrefs.SetString("scene-goback", nextScene);
        SceneLoader.Load("Tutorial_1");
    }

    public void Back() { SceneManager.LoadScene(prevScene); }

    /// <summary>
    /// This flag is false while FillByPlayer writes fields, so those writes do not reset the
    /// dropdown choice through OnInputChange.
    /// </summary>
    bool checkChangeInUserSelect = true;

    private void OnEnable()
    {
        // The player list is reloaded on every enable, and the button state is set before any
        // listener is attached.
        FillSelectList();
        confirmButton.interactable = Validate();

        nameField.onValueChanged.AddListener(OnInputChange);
        cpfField.onValueChanged.AddListener(OnInputChange);
        emailField.onValueChanged.AddListener(OnInputChange);
        genreFemaleToggle.onValueChanged.AddListener(OnToggleChange);
        genreMaleToggle.onValueChanged.AddListener(OnToggleChange);

        userSelect.onValueChanged.AddListener(OnSelectUser);

        schoolSelect.onSelect.AddListener(OnSchoolSelect);
        schoolSelect.onChange.AddListener(OnInputChange);

        userPositionToggle.onValueChanged.AddListener(OnToggleChange);
        userPosition.onValueChanged.AddListener(OnSelectChange);

        schoolToggle.onValueChanged.AddListener(OnToggleChange);
    }

    /// <summary>
    /// Must remove exactly what OnEnable added, or each re-enable would stack another copy of every
    /// listener.
    /// </summary>
    private void OnDisable()
    {
        nameField.onValueChanged.RemoveListener(OnInputChange);
        cpfField.onValueChanged.RemoveListener(OnInputChange);
        emailField.onValueChanged.RemoveListener(OnInputChange);
        genreFemaleToggle.onValueChanged.RemoveListener(OnToggleChange);
        genreMaleToggle.onValueChanged.RemoveListener(OnToggleChange);

        userSelect.onValueChanged.RemoveListener(OnSelectUser);

        schoolSelect.onSelect.RemoveListener(OnSchoolSelect);
        schoolSelect.onChange.RemoveListener(OnInputChange);

        userPositionToggle.onValueChanged.RemoveListener(OnToggleChange);
        userPosition.onValueChanged.RemoveListener(OnSelectChange);

        schoolToggle.onValueChanged.RemoveListener(OnToggleChange);
    }

    /// <summary>
    /// Tab moves focus down, or to the right when nothing is below. It does nothing while nothing
    /// is selected in the EventSystem.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab) && EventSystem.current.currentSelectedGameObject != null)
        {
            EventSystem system = EventSystem.current;
            Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();
            Selectable next = current.FindSelectableOnDown() ?? current.FindSelectableOnRight();
            
            if (next != null)
            {
                var input = next.GetComponent<TMP_InputField>();
                if (input != null)
                {
                    input.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
                }
                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
        }

        // Enter submits only a valid form.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (Validate())
                CreateUser();
        }
    }

    /// <summary>
    /// Copies the chosen school's city, state, INEP and student count into the labels, then
    /// revalidates.
    /// </summary>
    private void OnSchoolSelect(UIInputSearchSchool.SchoolStruct school)
    {
        cityLabel.text = school.municipioNome;
        stateLabel.text = school.municipioEstadoSigla;
        inepLabel.text = school.inep.ToString();
        studentsLabel.text = school.numEstudantes.ToString();

        ValidateSubmission();
    }

    private void OnSelectUser(int index)
    {
        // An index of -1 means nothing is selected, and OnInputChange sets it after edits.
        if (index < 0) return;

        int playerIndex = userSelectPlayerIndex[index];
        Player player = PlayerManager.GetPlayers()[playerIndex];
        FillByPlayer(player);
    }

    private void FillSelectList()
    {
        List<string> names = new List<string>();
        userSelectPlayerIndex.Clear();
        PlayerManager.LoadPlayers();
        // Keeps the first player for each name: players A, B, A give options A and B, mapped to
        // indices 0 and 1.
        for (int i = 0; i < PlayerManager.GetPlayers().Length; i++)
        {
            if (names.IndexOf(PlayerManager.GetPlayers()[i].name) == -1)
            {
                userSelectPlayerIndex.Add(i);
                names.Add(PlayerManager.GetPlayers()[i].name);
            }
        }

        userSelect.interactable = names.Count > 0;
        userSelect.SetPlaceHolder(userSelect.interactable ? "Cadastros recentes" : "Nenhum cadastro recente");

        userSelect.ClearOptions();
        userSelect.AddOptions(names);
    }

    private void FillByPlayer(Player player)
    {
        checkChangeInUserSelect = false;

        nameField.text = player.name;
        cpfField.text = player.cpf;
        emailField.text = player.email;
        // The inner assignment sets the female toggle from the stored genre, and the male toggle
        // takes the opposite value.
        genreMaleToggle.isOn = !(genreFemaleToggle.isOn = player.genre == "Feminino");

        userPositionToggle.isOn = !string.IsNullOrEmpty(player.position);
        // FindIndex gives -1 for a position that is not among the options, and -1 fails Validate
        // while the toggle is on.
        userPosition.value = userPositionToggle.isOn ? userPosition.options.FindIndex(x => x.text == player.position) : -1;

        // A stored school counts only when its INEP is above zero.
        schoolToggle.isOn = player.school != null && player.school.inep > 0;

        if (schoolToggle.isOn)
        {
            var school = new UIInputSearchSchool.SchoolStruct()
            {
                id = player.school.id,
                nome = player.school.name,
                inep = player.school.inep,
                municipioNome = player.school.city,
                municipioEstadoSigla = player.school.uf,
                numEstudantes = player.school.students
            };
            // OnSchoolSelect is called directly here to fill the labels and revalidate.
            schoolSelect.SetValue(school);
            OnSchoolSelect(school);
        }

        checkChangeInUserSelect = true;
    }

    private void OnSelectChange(int index) { ValidateSubmission(); }
    private void OnToggleChange(bool value) { ValidateSubmission(); }
    private void OnInputChange(string value)
    {
        ValidateSubmission();
        // An edit means the form may no longer match the chosen player, so the selection resets to
        // -1 unless FillByPlayer is writing.
        if (checkChangeInUserSelect)
            userSelect.value = -1;
    }

    private void ValidateSubmission()
    {
        confirmButton.interactable = Validate();
    }

    /// <summary>
    /// IsInvalidEmail and IsInvalidCpf return true when the value fails (they return the "show error"
    /// state), so the negations here mean "passes". cpfCheck is true only when both the e-mail and
    /// the CPF pass, and the result also requires a name, a gender, a position if its toggle is on,
    /// and a school if its toggle is on.
    /// </summary>
    private bool Validate()
    {
        bool emailCheck = true, cpfCheck = true;
        if (!string.IsNullOrEmpty(emailField.text))
        {
            if (!IsInvalidEmail(emailField.text))
            {
                emailCheck = true;
            }
            else
            {
                emailCheck = false;
            }
        }
        else
        {
            // With an empty e-mail IsInvalidEmail is not called, so its error label keeps its
            // previous state.
            emailCheck = false;
        }

        if (!string.IsNullOrEmpty(cpfField.text))
        {
            // IsInvalidCpf is evaluated before emailCheck, so the CPF label updates even when the
            // e-mail fails.
            if (!IsInvalidCpf(cpfField.text) && emailCheck)
            {
                cpfCheck = true;
            }
            else
            {
                cpfCheck = false;
            }
        }
        else
        {
            // An empty CPF likewise leaves the CPF label unchanged.
            cpfCheck = false;
        }

        // These checks come after both label updates, so the labels refresh even when the name or
        // gender is missing.
        if (string.IsNullOrEmpty(nameField.text))
            return false;

        if (!genreMaleToggle.isOn && !genreFemaleToggle.isOn)
            return false;

        if (userPositionToggle.isOn && (userPosition.value < 0))
            return false;

        if (schoolToggle.isOn && !schoolSelect.HasSchool())
            return false;

        return cpfCheck;
    }

    bool IsInvalidEmail(string email)
    {
        string expression = "[\\w-.]+@\\w+[.][\\w.]+";
        if (Regex.IsMatch(email, expression))
        {
            return MsgValidate(msgEmailLabel.gameObject, false);
        }
        else
        {
            return MsgValidate(msgEmailLabel.gameObject, true);
        }
    }

    /// <summary>
    /// Checks the two CPF check digits and returns true when the CPF fails, showing msgCpfLabel.
    /// Only exactly 11 digits are accepted, and all zeros is refused.
    /// </summary>
    bool IsInvalidCpf(string strCPF)
    {
        int i;
        int soma = 0;
        int resto;

        // Only eleven plain digits pass. A value with dots or a dash goes to the error branch, and
        // the end anchor also refuses a trailing newline.
        if (Regex.IsMatch(strCPF, "^[0-9]{11}\\z"))
        {
            if (strCPF == "00000000000")
            {
                return MsgValidate(msgCpfLabel.gameObject, true);
            }
            // First check digit: digits one to nine, weighted 10 down to 2. For 123456789 the sum
            // is 210, and 2100 % 11 is 10, which becomes 0, so the tenth digit must be 0.
            for (i = 1; i <= 9; i++)
            {
                soma = soma + (int.Parse(strCPF.Substring(i - 1, 1)) * (11 - i));
            }

            resto = (soma * 10) % 11;

            if ((resto == 10) || (resto == 11))
            {
                resto = 0;
            }

            if (resto != int.Parse(strCPF.Substring(9, 1)))
            {
                return MsgValidate(msgCpfLabel.gameObject, true);
            }

            soma = 0;
            // Second check digit: the first ten digits, weighted 11 down to 2. For 1234567890 the
            // sum is 255 and 2550 % 11 is 9, so 12345678909 passes.
            for (i = 1; i <= 10; i++)
            {
                soma = soma + (int.Parse(strCPF.Substring(i - 1, 1)) * (12 - i));
            }

            resto = (soma * 10) % 11;

            if ((resto == 10) || (resto == 11))
            {
                resto = 0;
            }

            if (resto != int.Parse(strCPF.Substring(10, 1)))
            {
                return MsgValidate(msgCpfLabel.gameObject, true);
            }
        }
        else
        {
            return MsgValidate(msgCpfLabel.gameObject, true);
        }

        return MsgValidate(msgCpfLabel.gameObject, false);
    }

    /// <summary>
    /// Shows the message when state is true and hides it otherwise, then returns state so each
    /// validator can return the result directly.
    /// </summary>
    bool MsgValidate(GameObject message, bool state)
    {

        if (state)
        {
            message.SetActive(true);
            return true;
        }
        else
        {
            message.SetActive(false);
            return false;
        }

    }
}
