/*
 * A field attribute that carries a single lockInPlay flag, which defaults to false.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field)]
public class TagAttribute : PropertyAttribute
{
    public readonly bool lockInPlay;

    public TagAttribute(bool lockInPlay = false)
    {
        this.lockInPlay = lockInPlay;
    }
}
