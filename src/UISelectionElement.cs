/*
 * A serializable label, value and value color, nested in an otherwise empty component.
 */
using System;
using UnityEngine;

public class UISelectionElement : MonoBehaviour
{
    [Serializable]
    public struct Description
    {
        public string Label;
        public string Value;
        public Color ValueColor;
    }
}
