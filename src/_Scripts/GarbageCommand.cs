/*
 * An undoable step holding no data; its undo calls GamePlayManager.addPrevMino.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GarbageCommand : UndoableCommand
{
	public GarbageCommand() : base(Type.GarbageCommand)
	{
		
	}

	public override void undo()
	{
        GamePlayManager.instance.addPrevMino();
	}
}
