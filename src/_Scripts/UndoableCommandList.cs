using System.Collections.Generic;
using UnityEngine;

// The steps Undo can take back, newest last. Stored through GameDataStorage so that
// they outlive leaving the game; JsonUtility keeps no subclasses, so each command is
// kept as its Type and its own JSON and rebuilt as its own class when it is undone.
[System.Serializable]
public class UndoableCommandList
{
    [System.Serializable]
    private class StoredCommand
    {
        public UndoableCommand.Type m_Type;
        public string m_Json;

        public UndoableCommand rebuild()
        {
            switch (m_Type)
            {
                case UndoableCommand.Type.PlaceAndResolveTriangleminoCommand:
                    return JsonUtility.FromJson<PlaceAndResolveTriangleminoCommand>(m_Json);
                case UndoableCommand.Type.EraseCommand:
                    return JsonUtility.FromJson<EraseCommand>(m_Json);
                case UndoableCommand.Type.GarbageCommand:
                    return JsonUtility.FromJson<GarbageCommand>(m_Json);
                default:
                    Debug.LogErrorFormat("Unknown undoable command type: {0}", m_Type);
                    return null;
            }
        }

        // Place and Garbage commands step the piece stack back (GamePlayManager.addPrevMino).
        public bool MovesPieceStack
        {
            get { return m_Type != UndoableCommand.Type.EraseCommand; }
        }
    }

    private const string StorageName = "UndoableCommandList";

    [SerializeField]
    private List<StoredCommand> m_Commands = new List<StoredCommand>();

    public void addCommand(UndoableCommand command)
    {
        StoredCommand stored = new StoredCommand();
        stored.m_Type = command.CommandType;
        stored.m_Json = JsonUtility.ToJson(command);

        m_Commands.Add(stored);
        crop();
        save();
    }

    public void undo()
    {
        if (m_Commands.Count == 0)
        {
            return;
        }

        StoredCommand stored = m_Commands[m_Commands.Count - 1];
        m_Commands.RemoveAt(m_Commands.Count - 1);

        UndoableCommand command = stored.rebuild();
        if (command != null)
        {
            command.undo();
        }
    }

    public void clear()
    {
        m_Commands.Clear();
        save();
    }

    public void save()
    {
        GameDataStorage.SaveToFile(StorageName, this);
    }

    public void load()
    {
        UndoableCommandList stored = GameDataStorage.LoadFromFile<UndoableCommandList>(StorageName);
        m_Commands = (stored != null && stored.m_Commands != null) ? stored.m_Commands : new List<StoredCommand>();
    }

    // GamePlayManager keeps at most Configs.UndoStepMaxCount pieces in its stack, so no more
    // than that many Place/Garbage commands can be taken back; older commands are dropped.
    private void crop()
    {
        int stackSteps = 0;
        foreach (StoredCommand stored in m_Commands)
        {
            if (stored.MovesPieceStack)
            {
                stackSteps++;
            }
        }

        while (stackSteps > Configs.UndoStepMaxCount)
        {
            if (m_Commands[0].MovesPieceStack)
            {
                stackSteps--;
            }
            m_Commands.RemoveAt(0);
        }
    }
}
