/// <summary>
/// Adds no members; it behaves exactly as its UIScreen base.
/// </summary>
public class UIScreenStarDefinition : UIScreen
{
    
}
