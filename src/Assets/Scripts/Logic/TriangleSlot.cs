using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slot of the board that a triangle can stand in. It recolours itself to show where a dragged
/// piece would land.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class TriangleSlot : MonoBehaviour
{
    // Index of a slot in GamePlayManager.Slots; a null ID means no slot.
    [Serializable]
    public class ID
    {
        public int Value;

        public ID()
        {
        }

        public ID(int value)
        {
            Value = value;
        }
    }

    private ID m_Id = null;
    private Triangle m_Triangle = null;
    private MeshRenderer m_MeshRenderer = null;
    private List<TriangleSlot> m_Neighbors = new List<TriangleSlot>();

    public ID Id
    {
        get { return m_Id; }
    }

    public List<TriangleSlot> neighbors
    {
        get { return m_Neighbors; }
    }

    // The triangle standing in this slot; Triangle.Slot keeps both sides in step.
    public Triangle Triangle
    {
        get { return m_Triangle; }
        set { m_Triangle = value; }
    }

    void Awake()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        // A mesh assigned in the prefab is kept. Otherwise the slot gets the triangle mesh built
        // from the configured radius and padding.
        if (meshFilter.sharedMesh == null)
        {
            meshFilter.sharedMesh = Triangle.getTriangleMesh(Configs.TriangleRadius, Configs.TrianglePadding);
        }

        setColor(Configs.SlotColor);
    }

    public void setId(int id)
    {
        m_Id = new ID(id);
    }

    public void addNeighbor(TriangleSlot slot)
    {
        // Linking the same pair twice is harmless, because a neighbour already listed is not added
        // again.
        if (!m_Neighbors.Contains(slot))
        {
            m_Neighbors.Add(slot);
        }
    }

    public void setColor(Color32 color)
    {
        // Renderer.material gives this renderer its own material copy, so colouring one slot
        // leaves the other slots unchanged.
        m_MeshRenderer.material.color = color;
    }
}
