/*
 * Holds one serialized argument for a method call. The type field picks which of the four value
 * fields counts, and Interaction.Invoke reads only that field when it builds its argument array.
 */
using Ludiq.Reflection;
using System;
using UnityEngine;

[System.Serializable]
public class Argument : UnityEngine.Object
{
    [SerializeField]
    public Type type;

    [SerializeField]
    public bool boolValue;

    [SerializeField]
    public string stringValue;

    [SerializeField]
    public int intValue;

    [SerializeField]
    public UnityEngine.Object objectReferenceValue;

    public bool IsBool
    {
        get { return type == Type.Bool; }
    }

    public bool IsString
    {
        get { return type == Type.String; }
    }

    public bool IsInt
    {
        get { return type == Type.Int; }
    }

    public bool IsObject
    {
        get { return type == Type.Object; }
    }

    public enum Type
    {
        Bool,
        String,
        Int,
        Object
    }
}
