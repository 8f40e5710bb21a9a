/*
 * A serializable pairing of a string id with an AudioClip asset.
 */
using System;
using UnityEngine;

[Serializable]
public class ClipData {
    public string id;
    public AudioClip clip;
}
