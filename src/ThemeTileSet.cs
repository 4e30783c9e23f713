/*
 * Holds one array of tile objects, set from outside; it has no logic.
 */
using UnityEngine;

public class ThemeTileSet : MonoBehaviour
{
    public GameObject[] tilesSet;
}
