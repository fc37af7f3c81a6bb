/*
 * Shows one of two menu figures at random, then spins this object about its up axis at 50 degrees
 * per second.
 */
using UnityEngine;

public class RotateMainMenu : MonoBehaviour
{
    [SerializeField] Transform man = default;
    [SerializeField] Transform woman = default;

     void Start()
     {
         // The integer range gives 1 to 9, so the 4 even results show the man and the 5 odd
         // results show the woman.
         if (Random.Range(1, 10) % 2 == 0)
         {
             man.gameObject.SetActive(true);
         }
         else
         {
             woman.gameObject.SetActive(true);
         }
     }

    // Update is called once per frame
    void Update ()
    {
        transform.Rotate(Vector3.up, 50 * Time.deltaTime);
    }
}
