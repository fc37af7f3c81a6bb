/// <summary>
/// Opens a UIScreenDataSheet through InvokeScreen when ShowDataSheet is called.
/// </summary>
public class UIScreenCredits : UIScreen
{
    public void ShowDataSheet()
    {
        InvokeScreen<UIScreenDataSheet>();
    }
}
