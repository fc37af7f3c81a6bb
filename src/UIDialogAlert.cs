/*
 * Declares a UIScreen dialog with no behavior beyond its base class.
 */
using UnityEngine;

public class UIDialogAlert : UIScreen
{

}
