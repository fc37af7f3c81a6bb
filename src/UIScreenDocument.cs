using UnityEngine;
using UnityEngine.UI;

public class UIScreenDocument : UIScreen
{
    [SerializeField]
    private Sprite defaultDocumentImage;

    /// <summary>
    /// Each call destroys the view from the last call, so at most one document view sits under
    /// modal. Data that is not a Document gets defaultDocumentImage and no view.
    /// </summary>
    public void SetValue(DeclaredData document)
    {
        if (modal.transform.childCount > 0)
            Destroy(modal.transform.GetChild(0).gameObject);

        Document data = document as Document;

        if (data)
        {
            modal.GetComponent<Image>().sprite = data.sprite;

            if (data.documentView)
                Instantiate(data.documentView, modal.transform).SetAssigns(data.assigns);
        }
        else
            modal.GetComponent<Image>().sprite = defaultDocumentImage;
    }
}
