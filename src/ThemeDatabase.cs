/*
 * ScriptableObject asset, creatable from the editor's Databases menu, that stores the serialized
 * theme list and an integer counter.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ThemeDatabase", menuName = "Databases/Theme Database", order = 1)]
public class ThemeDatabase : ScriptableObject {
    [SerializeField]
    private List<Theme> themes;
    [SerializeField]
    private int counter;

    public List<Theme> Themes {
        get { return themes; }
    }

    public int Counter {
        get { return counter; }
        set { counter = value; }
    }
}
