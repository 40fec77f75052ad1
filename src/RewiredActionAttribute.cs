/*
 * A field attribute that records a Rewired InputActionType for the editor to read through Unity's
 * PropertyAttribute mechanism.
 */
using UnityEngine;
using System;
using Rewired;

[AttributeUsage(AttributeTargets.Field)]
public class RewiredActionAttribute : PropertyAttribute
{
    public readonly InputActionType inputType;

    public RewiredActionAttribute(InputActionType inputType)
    {
        this.inputType = inputType;
    }
}
