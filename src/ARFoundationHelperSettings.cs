/*
 * Holds a save path for a generated library asset and a default tracker material.
 */
using UnityEngine;

public class ARFoundationHelperSettings : ScriptableObject
{
    public string GeneratedLibrarySavePath = "Assets/ARFoundationHelper/GeneratedLibrary/auto-image-lib.asset";
    public Material DefaultImageTrackerMaterial;
}
