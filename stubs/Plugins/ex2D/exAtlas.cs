// Plain stand-in for the ex2D sprite plugin's exAtlas: there is no art, so an atlas is blank (no elements,
// no sprite names).
using UnityEngine;

public class exAtlas : ScriptableObject
{
    public class Element
    {
        public string name;
    }

    public Element[] elements = new Element[0];

    /// <summary>The index of the element of that name, or -1.</summary>
    public int GetIndexByName(string _name)
    {
        for (int i = 0; i < elements.Length; i++) if (elements[i].name == _name) return i;
        return -1;
    }
}
