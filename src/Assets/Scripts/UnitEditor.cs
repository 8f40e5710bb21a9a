/*
 * Empty serializable MonoBehaviour that declares no fields or methods.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitEditor : MonoBehaviour
{
}
