/*
 * Groups the map sprite, the ground sprite and the weather effect object of one map.
 */
using garlavio;
using UnityEngine;

[System.Serializable]
public class MapConfig
{
    public Sprite Map;
    public Sprite Ground;
    public GameObject weatherEff;
}
