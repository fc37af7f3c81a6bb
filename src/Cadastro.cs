/*
 * Fills a TMP dropdown with a fixed list of options on Start and manages input-field placeholders.
 * One method blanks the placeholder of an empty field, and another restores a label chosen by the
 * field's GameObject name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Cadastro : MonoBehaviour
{
   public TMP_Dropdown dropdown;
   public TMP_InputField name;
   public TMP_InputField CPF;
   public TMP_InputField email;

   string sup;
   public void PopulateList()
   {
       List<string> options = new List<string>() {"Nome A","Nome B","Nome C","1","2","3","5"};
       dropdown.AddOptions(options);
   }

   public void CleanInputField(TMP_InputField text)
   {
      // Only an empty field loses its placeholder text; a field that holds typed text is left as
      // it is.
      if(string.IsNullOrEmpty(text.text))
         text.placeholder.GetComponent<TextMeshProUGUI>().text = null;
   }

   public void FeeedInputField(TMP_InputField text)
   {
      // text.name is the GameObject's name, so only fields named exactly Name, CPF or Email get a
      // label back; any other name returns unchanged.
      switch(text.name)
      {
        case "Name":
         text.placeholder.GetComponent<TextMeshProUGUI>().text = "Nome";
         break;

      case "CPF":
         text.placeholder.GetComponent<TextMeshProUGUI>().text = "CPF";
         break;

      case "Email":
         text.placeholder.GetComponent<TextMeshProUGUI>().text = "Email";
         break;

         default:
         return;
      }
      
   }

   private void Start()
   {
      PopulateList();
   }

   public void ReturnSelectName(int index)
   {

   }

   void Awake()
   {
      
   }

}
