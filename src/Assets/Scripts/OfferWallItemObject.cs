/*
 * Holds the scene objects that display one offer wall entry, plus the offer shown, which is set at
 * runtime and not serialized.
 */
using UnityEngine;
using System;

[Serializable]
public class OfferWallItemObject
{
	public GameObject group = null;
	public GameObject button = null;
	public GameObject icon = null;
	public TextMesh name = null;
	public TextMesh installInfo = null;
	public GameObject descriptionButton = null;
	public GameObject nextPos = null;
	[NonSerialized] [HideInInspector] public OfferWallItem offer = null;
}
