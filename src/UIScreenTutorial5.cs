/*
 * Tutorial step using the base finish behaviour unchanged, with its own object lists.
 */
using UnityEngine;

public class UIScreenTutorial5 : UIScreenTutorial {
}
