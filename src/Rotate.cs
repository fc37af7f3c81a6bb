/*
 * Spins its object about the z axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private void Update() {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }

    public int speed = 5;
}
