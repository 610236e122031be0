/*
 * Pairs a string Id with a background sprite so the list can be edited in the inspector.
 */
using garlavio;
using UnityEngine;

[System.Serializable]
public class BackgroundConfig
{
    public string Id;
    public Sprite Background;
}
