/// <summary>
/// Declares no members of its own and uses only what UIScreen gives it.
/// </summary>
public class UIScreenDataSheet : UIScreen
{
}
