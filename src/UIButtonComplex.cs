using UnityEngine.UI;

public class UIButtonComplex : Button
{
}
