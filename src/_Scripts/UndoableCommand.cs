/*
 * Base for undoable commands: the constructor stores a Type in the serialized m_Type, which is
 * read back through CommandType, and subclasses supply undo.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class UndoableCommand
{
    public enum Type
    {
        PlaceAndResolveTriangleminoCommand,
        EraseCommand,
        GarbageCommand
    }

    public UndoableCommand(Type type)
    {
        m_Type = type;
    }

    public Type CommandType
    {
        get { return m_Type; }
    }

    public abstract void undo();

    [SerializeField]
    private Type m_Type;
}
