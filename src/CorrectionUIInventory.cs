using UnityEngine;

/// <summary>
/// Component with empty lifecycle methods.
/// </summary>
public class CorrectionUIInventory : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
