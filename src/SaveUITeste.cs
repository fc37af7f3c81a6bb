/*
 * Test panel that drives SaveSystem.instance from a UI input field: it can delete, switch to or
 * create a save slot. Each frame it shows the stored IndexList and a TesteSaveTwo text, and it can
 * wipe all PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveUITeste : MonoBehaviour
{
   public InputField indexEntrace;
   public TextMeshProUGUI savedIndex;

   public TesteSaveTwo saveTwoRef;
   public InputField textTosend;

   public TextMeshProUGUI ShowValueExample;

   public void DeleteSave()
   {
        // int.Parse throws when the field does not hold a whole number.
        SaveSystem.instance.DeleteSave(int.Parse(indexEntrace.text));
   }

   public void ChangeIndex()
   {
      SaveSystem.instance.SetOutherIndex(int.Parse(indexEntrace.text));
   }

   private void Update()
   {
      savedIndex.text = PlayerPrefs.GetString("IndexList");
      ShowValueExample.text = saveTwoRef.text;
   }

   public void NewSave()
   {
        SaveSystem.instance.NewSave();
   }

    public void DeleteAll()
   {
      PlayerPrefs.DeleteAll();
      Debug.Log("TODOS OS SAVES FORAM DELETADOS");
   }
}
