/*
 * Holds serialized base and top images and their sprite arrays; it has no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressStar : MonoBehaviour
{
    [SerializeField]
    private Image baseImg;
    [SerializeField]
    private Image topImg;
    [SerializeField]
    private Sprite[] baseStar;
    [SerializeField]
    private Sprite[] topStar;
}
