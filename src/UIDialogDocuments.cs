/*
 * Opens the collect-document screen for a chosen document, and hides itself only when that screen
 * was obtained.
 */
using UnityEngine;

public class UIDialogDocuments : UIScreen
{
    public void CollectDocument(Document document)
    {
        var screen = InvokeScreen<UIScreenCollectDocument>();

        if(screen)
        {
            screen.SetValue(document);
            Hide();
        }
    }
}
