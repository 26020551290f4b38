using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of one or two triangles that the player drags onto free board slots. It is taken from a
/// pool and goes back to it.
/// </summary>
public class Trianglemino : MonoBehaviour, PoolManager.IPoolable
{
    public enum Type
    {
        Simple,
        Double
    }

    [System.Serializable]
    public class Descriptor
    {
        [SerializeField]
        private Vector3 m_Position;
        public int m_Id;
        [SerializeField]
        private Type m_Type;
        [SerializeField]
        private int[] m_Levels;

        public Vector3 Position { get { return m_Position; } }
        public Type Type { get { return m_Type; } }
        public int[] Levels { get { return m_Levels; } }

        public Descriptor(Vector3 position, int id, int maxFreePackSize, List<int> triangleLevels, List<int> triangleOddLevels)
        {
            m_Position = position;
            m_Id = id;

            // without lists the caller decides through created()
            if (triangleLevels == null || triangleOddLevels == null)
            {
                return;
            }

            // A Double needs maxFreePackSize of at least 2, and then it comes half the time.
            Type type = (maxFreePackSize >= 2 && UnityEngine.Random.value < 0.5f) ? Type.Double : Type.Simple;
            int[] levels = new int[type == Type.Double ? 2 : 1];
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = randomLevel(triangleLevels, triangleOddLevels);
            }
            created(type, levels);
        }

        public void created(Type type, int[] levels)
        {
            m_Type = type;
            m_Levels = levels;
        }

        private static int randomLevel(List<int> triangleLevels, List<int> triangleOddLevels)
        {
            // With Count = 3, the bound first favours index 0, 1 and 2 at about 61%, 28% and 11%.
            if (triangleLevels.Count > 0 && UnityEngine.Random.value < Configs.FrequentChance)
            {
                // the list is ordered by frequency: a random bound first favours the front
                return triangleLevels[UnityEngine.Random.Range(0, UnityEngine.Random.Range(1, triangleLevels.Count + 1))];
            }

            // Otherwise the level is drawn evenly from 1 to 3, skipping the levels in
            // triangleOddLevels; at least one of them must be left.
            List<int> levels = new List<int>();
            for (int level = 1; level <= 3; level++)
            {
                if (!triangleOddLevels.Contains(level))
                {
                    levels.Add(level);
                }
            }
            return levels[UnityEngine.Random.Range(0, levels.Count)];
        }
    }

    public event Action Recycle;
    public bool Recycled { get { return m_Recycled; } }

    private bool m_Recycled = false;

    [SerializeField]
    private float m_AnimTime = 0.2f;

    private Descriptor m_Descriptor = null;
    private List<Triangle> m_Triangles = new List<Triangle>();
    private List<TriangleSlot> m_LitSlots = new List<TriangleSlot>();

    private bool m_Dragging = false;
    private Vector2 m_GrabOffset = Vector2.zero;
    private Coroutine m_MoveAnim = null;
    private Coroutine m_RotateAnim = null;
    private float m_Angle = 0;
    private float m_ShownAngle = 0;

    /// <summary>
    /// A pooled piece keeps its old fields, so every reused piece resets its drag and angle state
    /// here.
    /// </summary>
    public void init(Descriptor descriptor)
    {
        m_Descriptor = descriptor;
        m_Dragging = false;
        m_Angle = 0;
        m_ShownAngle = 0;
        transform.position = descriptor.Position;
        transform.rotation = Quaternion.identity;

        // a Double is an up and a down triangle placed as two touching slots of the board
        for (int i = 0; i < descriptor.Levels.Length; i++)
        {
            GameObject obj = GameManager.instance.m_TrianglePool.get();
            obj.transform.SetParent(transform, false);
            if (descriptor.Type == Type.Double)
            {
                // The pair sits half a step apart on each axis: the first at (-H/2, -V/2), the
                // second at (+H/2, +V/2).
                float side = i == 0 ? -0.5f : 0.5f;
                obj.transform.localPosition = new Vector3(side * Configs.HorizontalAdvance, side * Configs.VerticalAdvance, 0);
            }
            else
            {
                obj.transform.localPosition = Vector3.zero;
            }
            // The second triangle is turned 180 degrees, so the pair points opposite ways.
            obj.transform.localRotation = Quaternion.Euler(0, 0, i == 0 ? 0 : 180);
            obj.SetActive(true);

            Triangle triangle = obj.GetComponent<Triangle>();
            triangle.Level = descriptor.Levels[i];
            m_Triangles.Add(triangle);
        }

        this.animateT(m_AnimTime,
            (t) => { transform.localScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutCubic, Vector3.zero, Vector3.one, t); },
            null);

        if (TutorialManager.instance)
        {
            TutorialManager.instance.stepCompleted(StepGroup.TriangleAppear);
        }
    }

    public void rotate(bool right)
    {
        AudioManager.instance.playSound(Configs.Effects.Rotate);

        // Only one rotation runs at a time, and it starts from the angle shown now.
        if (m_RotateAnim != null)
        {
            StopCoroutine(m_RotateAnim);
        }

        float fromAngle = m_ShownAngle;
        // The target builds on m_Angle, not on the shown angle, so quick taps add up. Two right
        // taps end at -120 even if the first turn has not finished.
        float toAngle = m_Angle + (right ? -60f : 60f);
        m_Angle = toAngle;
        m_RotateAnim = this.animateT(m_AnimTime / 2f,
            (t) =>
            {
                m_ShownAngle = EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutQuad, fromAngle, toAngle, t);
                transform.rotation = Quaternion.Euler(0, 0, m_ShownAngle);
            }, null);
    }

    #region --- drag and drop ---
    void Update()
    {
        // An opened dialog or a UI block drops the piece back in its place.
        if (GameManager.instance.isUIBlocked() || GameManager.instance.hasDialog())
        {
            if (m_Dragging)
            {
                goBack();
            }
            return;
        }

        if (!m_Dragging)
        {
            if (Input.GetMouseButtonDown(0)
                && Vector2.Distance(GameManager.MousePos, (Vector2)transform.position) < Configs.TriangleRadius * 1.5f)
            {
                // This stops a running return animation so it does not pull the piece away from
                // the pointer.
                if (m_MoveAnim != null)
                {
                    StopCoroutine(m_MoveAnim);
                }
                m_Dragging = true;
                // The offset keeps the grabbed point under the pointer instead of snapping the
                // centre to it.
                m_GrabOffset = (Vector2)transform.position - GameManager.MousePos;
                AudioManager.instance.playSound(Configs.Effects.TriangleGrab);
            }
            return;
        }

        Vector2 pos = GameManager.MousePos + m_GrabOffset;
        // The depth always stays that of the piece's home position.
        transform.position = new Vector3(pos.x, pos.y, m_Descriptor.Position.z);

        List<TriangleSlot> slots = findSlots();
        if (Input.GetMouseButtonUp(0))
        {
            if (slots != null)
            {
                place(slots);
            }
            else
            {
                goBack();
            }
        }
        else
        {
            lightSlots(slots);
        }
    }

    // one free slot per triangle: near its centre and pointing the same way; null if any triangle has none.
    // A single triangle fits any free slot (it turns to the slot), as the game is over only when no slot is free.
    private List<TriangleSlot> findSlots()
    {
        bool anyWay = m_Triangles.Count == 1;
        // During a put tutorial step, only the slot with the step's PlaceID is accepted.
        TutorialStepPut putStep = TutorialManager.instance ? TutorialManager.instance.CurrentStep as TutorialStepPut : null;
        List<TriangleSlot> slots = new List<TriangleSlot>();
        foreach (Triangle triangle in m_Triangles)
        {
            TriangleSlot found = null;
            foreach (TriangleSlot slot in GamePlayManager.instance.Slots)
            {
                // The first match in Slots order wins. Slots already taken by an earlier triangle
                // of this piece are skipped, so two triangles never share one.
                if (slot && !slot.Triangle && !slots.Contains(slot) && fits(triangle, slot, anyWay)
                    && (putStep == null || slot.Id.Value == putStep.PlaceID))
                {
                    found = slot;
                    break;
                }
            }
            if (!found)
            {
                return null;
            }
            slots.Add(found);
        }
        return slots;
    }

    private static bool fits(Triangle triangle, TriangleSlot slot, bool anyWay)
    {
        // A triangle counts as over a slot when their centres are less than half a radius apart.
        if (Vector2.Distance((Vector2)triangle.transform.position, (Vector2)slot.transform.position) >= Configs.TriangleRadius * 0.5f)
        {
            return false;
        }
        if (anyWay)
        {
            return true;
        }

        // a triangle looks the same every 120 degrees
        float angle = Mathf.Abs(triangle.transform.rotation.eulerAngles.z - slot.transform.rotation.eulerAngles.z) % 120f;
        return angle < 30f || angle > 90f;
    }

    private void lightSlots(List<TriangleSlot> slots)
    {
        // This resets only the slots that will no longer be lit; the others are lit again below.
        foreach (TriangleSlot slot in m_LitSlots)
        {
            if (slot && (slots == null || !slots.Contains(slot)))
            {
                slot.setColor(Configs.SlotColor);
            }
        }

        m_LitSlots = slots != null ? slots : new List<TriangleSlot>();
        foreach (TriangleSlot slot in m_LitSlots)
        {
            slot.setColor(Configs.SlotPlaceColor);
        }
    }

    private void place(List<TriangleSlot> slots)
    {
        m_Dragging = false;
        lightSlots(null);

        List<TriangleSlot.ID> slotIds = new List<TriangleSlot.ID>();
        for (int i = 0; i < m_Triangles.Count; i++)
        {
            Triangle triangle = m_Triangles[i];
            // Triangles and slots pair up by index, in the order findSlots found them.
            triangle.Slot = slots[i];
            // The world position is kept, so the triangle starts from where it was dropped.
            triangle.transform.SetParent(slots[i].transform, true);
            // A single triangle may have been held at any angle, so it takes the slot's rotation.
            triangle.transform.rotation = slots[i].transform.rotation;
            triangle.placeInSlotAnimation();
            slotIds.Add(slots[i].Id);
        }
        AudioManager.instance.playSound(Configs.Effects.TrianglePlace);

        // the Level setter ran before the triangles had slots
        GamePlayManager.instance.updateAll();

        // The list is copied and cleared first; otherwise destroy() would also destroy the
        // triangles that now belong to the slots.
        List<Triangle> placedTriangles = new List<Triangle>(m_Triangles);
        m_Triangles.Clear();
        destroy();

        // By now this piece is already recycled when the manager reacts.
        GamePlayManager.instance.placedTrianglemino(placedTriangles, slotIds);
    }

    private void goBack()
    {
        m_Dragging = false;
        lightSlots(null);
        AudioManager.instance.playSound(Configs.Effects.TrianglePlaceBack);

        Vector3 fromPos = transform.position;
        Vector3 toPos = m_Descriptor.Position;
        m_MoveAnim = this.animateT(m_AnimTime,
            (t) => { transform.position = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutQuad, fromPos, toPos, t); },
            null);
    }
    #endregion

    private void OnEnable()
    {
        m_Recycled = false;
    }

    private void OnDisable()
    {
        // A disabled piece counts as recycled, so destroy() on it does nothing.
        m_Recycled = true;
    }

    public void destroy()
    {
        // already back in the pool (placed, or the game ended on it)
        if (m_Recycled)
        {
            return;
        }

        foreach (Triangle triangle in m_Triangles)
        {
            triangle.destroy();
        }
        m_Triangles.Clear();
        lightSlots(null);
        m_Dragging = false;

        // This is set before Recycle is raised, so a handler calling destroy() again returns at
        // once.
        m_Recycled = true;
        if (Recycle != null)
        {
            Recycle();
        }
        else
        {
            // With no pool listening, the object is destroyed outright.
            Destroy(gameObject);
        }
    }
}
