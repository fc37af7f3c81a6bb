/*
 * Marker attribute for fields; it has no data or behaviour.
 */
using UnityEngine;

public class ExpandableAttribute : PropertyAttribute { }
