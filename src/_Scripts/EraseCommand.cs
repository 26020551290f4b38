/*
 * Records an erased triangle's level and slot id so undo can recreate a triangle of that level on
 * the same slot.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EraseCommand : UndoableCommand
{
	public EraseCommand(Triangle triangle) : base(Type.EraseCommand)
	{
		m_TriangleLevel = triangle.Level;
		m_SlotId = triangle.Slot.Id;
	}

	public override void undo()
	{
		GamePlayManager.instance.instantiateTriangleOnSlot(m_TriangleLevel, m_SlotId);
	}

	[SerializeField]
	private int m_TriangleLevel;

	[SerializeField]
	private TriangleSlot.ID m_SlotId;
}
