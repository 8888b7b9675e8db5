/*
 * Asset naming a popup root and listing the popup prefabs.
 */
using UnityEngine;

public class InstantPopupDataObject : ScriptableObject
{
    public string PopupRootName;
    public GameObject[] PopupPrefabs;

    static InstantPopupDataObject exampleAsset;
}
