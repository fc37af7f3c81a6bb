/*
 * Editor-creatable database asset of Document entries, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DocumentDB", menuName="LT/Data/DocumentDB", order = 0)]
public class DocumentDB : PickableDB<Document> {
}
