/*
 * Component that holds a reference to a decoration's outline object.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {
    public GameObject decorationOutline;
}
