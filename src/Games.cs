/*
 * Serializable name and description pair, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Games
{
    public string name;

    [TextArea(1, 3)]
    public string description;
}
