/*
 * Records one piece placement so that it can be reversed. It keeps the slots the piece touched,
 * the result of Clone for every triangle group collected while the placement resolved, and the
 * score details. undo rebuilds the collected triangles, empties the touched slots and restores the
 * previous piece. It then rolls back the score, combo, explosion and merge statistics, charges the
 * current undo price and raises that price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlaceAndResolveTriangleminoCommand : UndoableCommand
{
	/// <summary>
	/// The list is stored as given; null is allowed, and undo skips it.
	/// </summary>
	public PlaceAndResolveTriangleminoCommand(List<TriangleSlot.ID> touchingSlotIds) : base(Type.PlaceAndResolveTriangleminoCommand)
	{
		m_TouchingSlotIds = touchingSlotIds;
	}
	
	/// <summary>
	/// Stores the result of Clone rather than the caller's object; call once for each group
	/// collected.
	/// </summary>
	public void addCollectedTriangles(Triangle.CollectedTriangleList collectedTriangles)
	{
		m_CollectedTriangles.Add(collectedTriangles.Clone());
	}
	
	public void setScorePrefs(GamePlayManager.ScorePrefs scorePrefs)
	{
		m_ScorePrefs = scorePrefs;
	}

	public override void undo()
	{
		// Whatever now sits on each recorded slot is destroyed before a triangle of the saved
		// level is created there, so a slot never holds two triangles.
		foreach (var it in this.m_CollectedTriangles)
		{
			foreach (var triangle in it.Triangles)
			{
				// Destroy.
                TriangleSlot slot = GamePlayManager.instance.Slots[triangle.m_SlotId.Value];
                if (slot.Triangle)
                {
                    slot.Triangle.destroy();
                    slot.Triangle = null;
                }
                
                // Instantiate.
                GamePlayManager.instance.instantiateTriangleOnSlot(triangle.m_Level, triangle.m_SlotId);
			}
		}
		
		// Runs after the restore, so any slot listed in both places ends up empty.
		if (this.m_TouchingSlotIds != null)
		{
			foreach (var it in this.m_TouchingSlotIds)
			{
				// Destroy.
                TriangleSlot slot = GamePlayManager.instance.Slots[it.Value];
                if (slot.Triangle)
                {
                    slot.Triangle.destroy();
                    slot.Triangle = null;
                }
			}
		}

        GamePlayManager.instance.addPrevMino();

		// Takes back the points this move earned and refreshes the label.
		PlayerData.m_Score.Value -= this.m_ScorePrefs.m_Score;
		GamePlayManager.instance.m_ScoreText.text = PlayerData.m_Score.ToString();
		
		// Only multipliers 2 and 3 are tracked, and each lowers both its count and its record by
		// one; a 3x move lowers Combo3XCount and Combo3XRecord by 1.
		if (this.m_ScorePrefs.m_ComboMultiplier == 2)
		{
			PlayerData.m_Combo2XCount.Value--;
			PlayerData.m_Combo2XRecord.Value--;
			UnityEngine.Debug.Log("combo2x: " + PlayerData.m_Combo2XCount.Value);
		}else if (this.m_ScorePrefs.m_ComboMultiplier == 3)
		{
			PlayerData.m_Combo3XCount.Value--;
			PlayerData.m_Combo3XRecord.Value--;
			UnityEngine.Debug.Log("combo3x: " + PlayerData.m_Combo3XCount.Value);
		}
		
		if (this.m_ScorePrefs.m_Exploded)
		{
			PlayerData.m_ExplosionCount.Value--;
			PlayerData.m_ExplosionRecord.Value--;
			UnityEngine.Debug.Log("explosion: " + PlayerData.m_ExplosionCount.Value);
		}
		
		// Sums the merge counts as a negative total; Merge1Count 2 and Merge3Count 1 give -3, so
		// MergeRecord drops by 3.
		int mergeCombinedValue = 0;
		if (this.m_ScorePrefs.m_Merge1Count > 0)
		{
			PlayerData.m_Merge1Count.Value -= this.m_ScorePrefs.m_Merge1Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge1Count;
			UnityEngine.Debug.LogFormat("Merge 1 Count: {0}", PlayerData.m_Merge1Count);
		}
		
		if (this.m_ScorePrefs.m_Merge2Count > 0)
		{
			PlayerData.m_Merge2Count.Value -= this.m_ScorePrefs.m_Merge2Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge2Count;
			UnityEngine.Debug.LogFormat("Merge 2 Count: {0}", PlayerData.m_Merge2Count);
		}
		
		if (this.m_ScorePrefs.m_Merge3Count > 0)
		{
			PlayerData.m_Merge3Count.Value -= this.m_ScorePrefs.m_Merge3Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge3Count;
			UnityEngine.Debug.LogFormat("Merge 3 Count: {0}", PlayerData.m_Merge3Count);
		}
		
		if (this.m_ScorePrefs.m_Merge4Count > 0)
		{
			PlayerData.m_Merge4Count.Value -= this.m_ScorePrefs.m_Merge4Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge4Count;
			UnityEngine.Debug.LogFormat("Merge 4 Count: {0}", PlayerData.m_Merge4Count);
		}
		
		if (this.m_ScorePrefs.m_Merge5Count > 0)
		{
			PlayerData.m_Merge5Count.Value -= this.m_ScorePrefs.m_Merge5Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge5Count;
			UnityEngine.Debug.LogFormat("Merge 5 Count: {0}", PlayerData.m_Merge5Count);
		}
		
		if (this.m_ScorePrefs.m_Merge6Count > 0)
		{
			PlayerData.m_Merge6Count.Value -= this.m_ScorePrefs.m_Merge6Count;
			mergeCombinedValue -= this.m_ScorePrefs.m_Merge6Count;
			UnityEngine.Debug.LogFormat("Merge 6 Count: {0}", PlayerData.m_Merge6Count);
		}
		
		PlayerData.m_MergeRecord.Value += mergeCombinedValue;
		
		// Charges the price in force when undo runs, then raises it by
		// Configs.UndoActionPriceIncement. With a price of 10 and an increment of 5, this undo
		// costs 10 and the next costs 15.
		PlayerData.m_Coins.Value -= GamePlayManager.instance.m_UndoAction.Price;
		GamePlayManager.instance.m_CoinsText.text = PlayerData.m_Coins.ToString();
		
		GamePlayManager.instance.m_UndoAction.Price += Configs.UndoActionPriceIncement;
		PlayerData.m_UndoActionUsedCount.Value++;
	}

	[SerializeField]
	private List<TriangleSlot.ID> m_TouchingSlotIds;

	[SerializeField]
	private GamePlayManager.ScorePrefs m_ScorePrefs;
	
	[SerializeField]
	private List<Triangle.CollectedTriangleList> m_CollectedTriangles = new List<Triangle.CollectedTriangleList>();
}
