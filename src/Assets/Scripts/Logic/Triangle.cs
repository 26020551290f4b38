/*
 * Implements a pooled board piece that draws itself as a bevelled triangle mesh and carries a
 * numeric level. It finds connected neighbours of the same level through its slot. When three or
 * more such pieces, itself included, are connected, it removes the others group by group, levels
 * up and checks again. A piece already at TriangleMaxLevel + 1 explodes instead and removes the
 * nearby pieces. Every removed piece is recorded in one CollectedTriangleList that is passed down
 * the whole chain, and the done callback runs when the chain ends. The slot link is kept in both
 * directions through the Slot property, and destroy either hands the piece back through the
 * Recycle event or destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ExecuteInEditMode makes Awake, Start and Update run in the editor too, so the mesh is generated
/// and the label kept upright outside play mode.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
public class Triangle : MonoBehaviour, PoolManager.IPoolable
{
    /// <summary>
    /// Serializable record of one piece handled during a resolve. It holds whether the piece was
    /// merged or exploded, the level it had and the id of the slot it stood on.
    /// </summary>
    [System.Serializable]
    public class CollectedTriangle
    {
        public enum Type
        {
            Merged,
            Exploded
        }
        public Type m_Type;
        public int m_Level;
        public TriangleSlot.ID m_SlotId;

        public CollectedTriangle(Type type, int value, TriangleSlot.ID slotId)
        {
            m_Type = type;
            m_Level = value;
            m_SlotId = slotId;
        }
    }

    /// <summary>
    /// Gathers the records for a whole resolve chain. The same instance is passed through every
    /// recursive resolve and explode, so one list ends up holding the full cascade.
    /// </summary>
    [System.Serializable]
    public class CollectedTriangleList
    {
        [SerializeField]
        private List<CollectedTriangle> m_CollectedTriangles = new List<CollectedTriangle>();

        public List<CollectedTriangle> Triangles { get { return m_CollectedTriangles; } }

        public void clear()
        {
            m_CollectedTriangles.Clear();
        }

        public void add(CollectedTriangle triangle)
        {
            m_CollectedTriangles.Add(triangle);
        }

        /// <summary>
        /// Builds a new list that holds the same record objects. Because the records are class
        /// instances, a change to a record shows through both lists, while adding or clearing
        /// affects only one list.
        /// </summary>
        public CollectedTriangleList Clone()
        {
            CollectedTriangleList collectedTriangles = new CollectedTriangleList();
            foreach (var triangle in m_CollectedTriangles)
            {
                collectedTriangles.add(triangle);
            }
            return collectedTriangles;
        }
    }

    /// <summary>
    /// When a handler is attached, destroy raises this event instead of destroying the GameObject.
    /// </summary>
    public event Action Recycle;
    public bool Recycled { get { return m_Recycled; } }

    private bool m_Recycled = false;

    public Material m_DefaultMaterial = null;
    public Material m_SeventhMaterial = null;

    private MeshRenderer m_MeshRenderer = null;
    private MeshFilter m_MeshFilter = null;

    /// <summary>
    /// The slot is kept as an id and looked up in GamePlayManager's slot list on each access. Null
    /// means the piece sits in no slot.
    /// </summary>
    private TriangleSlot.ID m_SlotId = null;

    /// <summary>
    /// Assigning a slot links both ways. A different previous slot is cleared first, then the new
    /// slot's Triangle is set to this piece. Assigning null unlinks the old slot and drops the id.
    /// </summary>
    public TriangleSlot Slot
    {
        get
        {
            if (m_SlotId == null)
            {
                return null;
            }
            return GamePlayManager.instance.Slots[m_SlotId.Value];
        }
        set
        {
            if (Slot && Slot != value)
            {
                Slot.Triangle = null;
            }

            if (value)
            {
                m_SlotId = value.Id;
                value.Triangle = this;
            }
            else
            {
                m_SlotId = null;
            }
        }
    }

    /// <summary>
    /// Without a slot this returns a new empty list, so callers get no neighbours instead of an
    /// exception.
    /// </summary>
    private List<TriangleSlot> neighbors
    {
        get
        {
            if (Slot)
            {
                return Slot.neighbors;
            }
            return new List<TriangleSlot>();
        }
    }

    public Canvas m_Canvas = null;
    public Text m_Text = null;

    /// <summary>
    /// Duration of both the shrink when dying and the bounce after a level up.
    /// </summary>
    [SerializeField]
    private float m_DieTime = 0.2f;

    public GameObject m_EraseIcon = null;

    private int m_Level = 1;

    /// <summary>
    /// Level TriangleMaxLevel + 1 gets the special material and every other level gets the default
    /// one. The colour is TriangleColors[level - 1], so level 1 uses index 0. The group is rebuilt
    /// at the end, which lets resolve find the next merge after a level up.
    /// </summary>
    public int Level
    {
        get { return m_Level; }
        set
        {
            m_Level = value;
            if (m_Level == Configs.TriangleMaxLevel + 1)
            {
                m_MeshRenderer.material = m_SeventhMaterial;
            }
            else
            {
                m_MeshRenderer.material = m_DefaultMaterial;
            }
            m_Text.text = m_Level.ToString();

            if (m_Level - 1 >= Configs.TriangleColors.Length)
            {
                Debug.LogErrorFormat("Level is higher than color count, level: {0}", m_Level - 1);
            }

            m_MeshRenderer.material.color = Configs.TriangleColors[m_Level - 1];
            updateDepthFriendList();
        }
    }

    #region --- generating mesh ---
    /// <summary>
    /// Cuts every corner: each vertex becomes two points, moved size units toward its previous and
    /// its next vertex, with indices wrapping around. A closed loop of n vertices becomes 2n, so a
    /// triangle's 3 corners become 6 points.
    /// </summary>
    private static List<Vector3> bevelVerticesLoop(List<Vector3> vertices, float size)
    {
        List<Vector3> newVectices = new List<Vector3>();

        for (int i = 0; i < vertices.Count; i++)
        {
            int prevI = i - 1;
            int nextI = i + 1;

            if (prevI < 0) { prevI += vertices.Count; }
            if (nextI > vertices.Count - 1) { nextI -= vertices.Count; }

            newVectices.Add(vertices[i] + (vertices[prevI] - vertices[i]).normalized * size);
            newVectices.Add(vertices[i] + (vertices[nextI] - vertices[i]).normalized * size);
        }

        return newVectices;
    }

    /// <summary>
    /// Places three corners at radius minus gap, the first straight up at angle 0 and the rest
    /// every 120 degrees, then bevels three times. The vertex count goes 3, 6, 12, 24. The cut
    /// shrinks each pass by a factor of 2·sin(60°) + 2, about 3.73, so with radius 1 the cuts are
    /// 0.1, about 0.027 and about 0.0072.
    /// </summary>
    public static List<Vector3> getTriangleVertices(float radius, float gap)
    {
        const int sides = 3;
        List<Vector3> vertices = new List<Vector3>();
        float dif = 2.0f * Mathf.PI / sides;

        for (float i = 0; i < 2.0f * Mathf.PI; i += dif)
        {
            vertices.Add(new Vector3((radius - gap) * Mathf.Sin(i), (radius - gap) * Mathf.Cos(i), 0));
        }

        // Vertex bevel
        float size = 0.1f * radius;
        for (int i = 0; i < 3; i++)
        {
            vertices = bevelVerticesLoop(vertices, size);
            size /= 2 * Mathf.Sin(Mathf.PI / 3) + 2;
        }

        return vertices;
    }

    /// <summary>
    /// Triangulates as a fan from vertex 0: every consecutive pair (i, i + 1) forms a triangle with
    /// it, which covers the convex outline. With 24 vertices this gives 22 triangles, or 66
    /// indices. The UVs copy each vertex's x and y, so they span the mesh's own coordinates rather
    /// than 0 to 1.
    /// </summary>
    public static Mesh getTriangleMesh(float radius, float gap)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = getTriangleVertices(radius, gap).ToArray();

        List<int> triangles = new List<int>();
        for (int i = 1; i < mesh.vertices.Length - 1; i++)
        {
            triangles.Add(0);
            triangles.Add(i);
            triangles.Add(i + 1);
        }
        mesh.triangles = triangles.ToArray();

        List<Vector2> uvs = new List<Vector2>();
        foreach (Vector3 vector in mesh.vertices)
        {
            uvs.Add(new Vector2(vector.x, vector.y));
        }
        mesh.uv = uvs.ToArray();
        return mesh;
    }
    #endregion

    /// <summary>
    /// A mesh that is already assigned is kept; otherwise one is generated. The collider gets the
    /// same mesh, so hit tests match the drawn shape.
    /// </summary>
    void Awake()
    {
        m_Text.fontSize = Configs.TriangleFontSize;

        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_MeshFilter = GetComponent<MeshFilter>();

        if (m_MeshFilter.sharedMesh == null)
        {
            m_MeshFilter.sharedMesh = getTriangleMesh(Configs.TriangleRadius, Configs.TrianglePadding);
        }

        MeshCollider meshCollider = GetComponent<MeshCollider>();
        meshCollider.sharedMesh = m_MeshFilter.sharedMesh;
    }

    void Start()
    {
        canvasRot();
        updateDepthFriendList();
    }

    void Update()
    {
        canvasRot();
    }

    /// <summary>
    /// Resets the label canvas to zero rotation whenever its z angle is not zero, so the number
    /// stays upright even when the piece is rotated.
    /// </summary>
    private void canvasRot()
    {
        if (m_Canvas.transform.rotation.eulerAngles.z != 0)
        {
            m_Canvas.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Takes a text from the shared pool and parents it under the GUI canvas without keeping its
    /// world position. It then moves the text onto this piece and colours it by this piece's level.
    /// </summary>
    private void throwScoreText(int score)
    {
        GameObject scoreText = GameManager.instance.m_ScoreTextPool.get();
        scoreText.transform.SetParent(GamePlayManager.instance.m_GuiCanvas.transform, false);
        scoreText.transform.position = this.transform.position;
        scoreText.transform.localScale = Vector3.one;
        scoreText.SetActive(true);
        scoreText.GetComponent<ScoreText>().init(score, Configs.TriangleColors[m_Level - 1]);
    }

    /// <summary>
    /// Same-level pieces connected to this one, grouped by recursion depth. Index 0 holds only this
    /// piece, index 1 its matching direct neighbours, and each later index holds pieces first
    /// reached from the group before it.
    /// </summary>
    private List<List<Triangle>> depthFriendList = new List<List<Triangle>>();

    /// <summary>
    /// Reads the neighbours' current pieces and levels, so the result is only valid until the board
    /// changes. It is rebuilt on Start and on every level change.
    /// </summary>
    public void updateDepthFriendList()
    {
        depthFriendList.Clear();
        depthFriendList.Add(new List<Triangle>());
        depthFriendList[0].Add(this);
        countHelper(ref depthFriendList, 1);
        // countHelper always leaves the deepest level empty
        depthFriendList.RemoveAt(depthFriendList.Count - 1);
    }

    /// <summary>
    /// Counts the pieces in all groups, this one included.
    /// </summary>
    private int friendCount()
    {
        int count = 0;
        foreach (var level in depthFriendList)
        {
            foreach (var friend in level)
            {
                count++;
            }
        }

        return count;
    }

    private bool isInFriendList(ref List<List<Triangle>> friends, Triangle triangle)
    {
        foreach (var depth in friends)
        {
            foreach (var friend in depth)
            {
                if (triangle == friend)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds matching neighbours to the group at depth, skipping any piece already listed at any
    /// depth, then recurses from each member into depth + 1. Example: for a row A-B-C at level 2, a
    /// call from A yields [A], [B], [C] and a trailing empty group.
    /// </summary>
    private void countHelper(ref List<List<Triangle>> friends, int depth)
    {
        if (friends.Count < depth + 1)
        {
            friends.Add(new List<Triangle>());
        }

        foreach (var slot in neighbors)
        {
            Triangle triangle = slot.Triangle;
            if (triangle && triangle.Level == Level && !isInFriendList(ref friends, triangle))
            {
                friends[depth].Add(triangle);
            }
        }

        foreach (var neighbor in friends[depth])
        {
            neighbor.countHelper(ref friends, depth + 1);
        }
    }

    /// <summary>
    /// Shared by all pieces, so consecutive merge groups across a chain step through the clips
    /// until initMergeSound resets the counter.
    /// </summary>
    private static int m_MergeSoundId = 0;

    public static void initMergeSound()
    {
        m_MergeSoundId = 0;
    }

    /// <summary>
    /// Plays clip number m_MergeSoundId and then increments it, clamped to the last clip. With
    /// three clips, successive groups play clips 0, 1, 2, 2, 2.
    /// </summary>
    private void playMergeSound()
    {
        AudioManager.instance.playSound(Configs.Effects.TriangleMerge[Mathf.Min(Configs.Effects.TriangleMerge.Length - 1, m_MergeSoundId++)]);
    }

    /// <summary>
    /// Starts a merge only when the group holds at least three pieces, such as a row of three of
    /// the same level. Otherwise done is called at once. On a merge, done is carried along and
    /// called by the last step of the chain.
    /// </summary>
    public void resolve(CollectedTriangleList collectedTriangles, Action done)
    {
        if (friendCount() >= 3)
        {
            StartCoroutine(resolveHelper(collectedTriangles, done));
        }
        else if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// Records this piece first, then removes the groups from the deepest inward, one group every
    /// 0.1 s with a sound each. The surviving piece then either explodes if it stands at
    /// TriangleMaxLevel + 1 or gains a level. The next resolve call continues the chain with the
    /// same list and callback.
    /// </summary>
    private IEnumerator resolveHelper(CollectedTriangleList collectedTriangles, Action done)
    {
        yield return new WaitForSeconds(0.1f);

        // Merge
        collectedTriangles.add(new CollectedTriangle(CollectedTriangle.Type.Merged, Level, m_SlotId));
        for (int i = depthFriendList.Count - 1; i >= 1; i--)
        {
            foreach (var triangle in depthFriendList[i])
            {
                collectedTriangles.add(new CollectedTriangle(CollectedTriangle.Type.Merged, triangle.Level, triangle.m_SlotId));
                triangle.throwScoreText(triangle.Level);
                triangle.die();
            }
            playMergeSound();
            yield return new WaitForSeconds(0.1f);
        }

        GamePlayManager.instance.increaseComboCounter();

        if (Level == Configs.TriangleMaxLevel + 1)
        {
            StartCoroutine(explode(collectedTriangles, done));
        }
        else
        {
            throwScoreText(Level);
            levelUp();
            GamePlayManager.instance.updateAll();
            resolve(collectedTriangles, done);
        }
    }

    /// <summary>
    /// Animates one layer of the explosion. Id 0 runs for the whole length and higher ids run
    /// shorter, down toward a tenth of it, each starting after a quarter of its unused time.
    /// Example: length 1, count 10, id 5 gives 0.55 s of animation after a 0.1125 s wait, growing
    /// to 3.6 times size.
    /// </summary>
    private IEnumerator animateExplosion(float length, int count, int id)
    {
        float animLength = length * Mathf.Lerp(1, 0.1f, (float)id / count);
        float wait = (length - animLength) / 4f;

        yield return new WaitForSeconds(wait);

        GameObject tri = GameManager.instance.m_ExplosionTrianglePool.get();
        ExplosionTriangle explTri = tri.GetComponent<ExplosionTriangle>();

        tri.transform.SetParent(gameObject.transform);
        tri.transform.localScale = Vector3.one;
        tri.transform.rotation = transform.rotation;
        // Each copy gets its own depth offset by id, so the layers do not share one z.
        tri.transform.localPosition = Vector3.zero + Vector3.back * (Mathf.Lerp(0, 1, (float)id / count) -1.5f);

        MeshFilter filter = tri.GetComponent<MeshFilter>();
        MeshRenderer renderer = tri.GetComponent<MeshRenderer>();

        filter.mesh = m_MeshFilter.mesh;
        // Colours cycle through the first six level colours by id, at up to 80% alpha.
        Color32 color = Configs.TriangleColors[id % 6];
        float maxAlpha = 0.8f;
        color.a = (byte)(255f * maxAlpha);
        renderer.material.color = color;

        Vector3 fromScale = Vector3.one;
        Vector3 toScale = Vector3.one * 4.5f * Mathf.Lerp(1, 0.6f, (float)id / count);

        tri.SetActive(true);

        this.animateT(animLength / 2f,
            (t) =>
            {
                var easingFunction = EasingFunction.Ease.EaseOutQuint;
                tri.transform.localScale = EasingFunction.EaseVector3(easingFunction, fromScale, toScale, t);
                color.a = (byte)((EasingFunction.EaseFloat(easingFunction, 0, maxAlpha, t)) * 255f);
                renderer.material.color = color;
            },
            () =>
            {
                this.animateT(animLength / 2f,
                    (t) =>
                    {
                        var easingFunction = EasingFunction.Ease.EaseInCubic;
                        tri.transform.localScale = EasingFunction.EaseVector3(easingFunction, toScale, fromScale, t);
                        color.a = (byte)((EasingFunction.EaseFloat(easingFunction, maxAlpha, 0, t)) * 255f);
                        renderer.material.color = color;
                    }, () =>
                    {
                        explTri.destroy();
                    });
            });
        yield return null;
    }

    /// <summary>
    /// Moves this piece 2 units along the back axis, starts one layer per configured count and
    /// waits the 1 s animation. It then removes every other occupied slot whose centre lies within
    /// 2.05 radii of this one, scoring each as its level times the explode multiplier. This piece
    /// dies last because the distance test reads its Slot, which die clears.
    /// </summary>
    private IEnumerator explode(CollectedTriangleList collectedTriangles, Action done)
    {
        float animTime = 1f;
        transform.position = transform.position + Vector3.back * 2f;

        int triCount = Configs.ExplosionTriangleCount;
        for (int i = 0; i < triCount; i++)
        {
            StartCoroutine(animateExplosion(animTime, triCount, i));
        }

        yield return new WaitForSeconds(animTime);

        foreach (var slot in GamePlayManager.instance.Slots)
        {
            if (slot && slot != Slot && slot.Triangle && Vector3.Distance(slot.transform.position, Slot.transform.position) < Configs.TriangleRadius * 2.05f)
            {
                collectedTriangles.add(new CollectedTriangle(CollectedTriangle.Type.Exploded, slot.Triangle.Level, slot.Id));
                slot.Triangle.throwScoreText(slot.Triangle.Level * Configs.ExplodeScoreMultiplier);
                slot.Triangle.die();
            }
        }

        throwScoreText(Level * Configs.ExplodeScoreMultiplier);
        die();
        GamePlayManager.instance.increaseExplodeCounter();

        if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// After the level rises, the piece jumps to 1.25 times its current scale and settles back with
    /// an elastic ease over m_DieTime. When it settles at level 7 and a tutorial manager exists,
    /// that tutorial step is reported.
    /// </summary>
    private void levelUp()
    {
        Level++;

        Vector3 fromScale = transform.localScale * 1.25f;
        Vector3 toScale = transform.localScale;

        this.animateT(m_DieTime,
            (t) => { transform.localScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutElastic, fromScale, toScale, t); },
            () => {
                if (Level == 7 && TutorialManager.instance)
                    TutorialManager.instance.occasionallyStepCompleted(StepGroup.FirstSeventh);
            });
    }

    private bool m_Dying = false;
    /// <summary>
    /// Unlinks the slot on every call but starts the shrink only once. m_Dying blocks a second
    /// animation when one piece is removed twice.
    /// </summary>
    public void die()
    {
        Slot = null;
        if (!m_Dying)
        {
            StartCoroutine(dieAnimation());
            m_Dying = true;
        }
    }

    /// <summary>
    /// Shrinks the piece to zero over m_DieTime and then calls destroy. The flag is cleared
    /// afterward so a reused piece can die again.
    /// </summary>
    private IEnumerator dieAnimation()
    {
        Vector3 fromScale = transform.localScale;

        this.animateT(m_DieTime,
            (t) => {
                transform.localScale = EasingFunction.EaseVector3(EasingFunction.Ease.EaseOutCubic, fromScale, Vector3.zero, t);
            }, null);

        yield return new WaitForSeconds(m_DieTime);

        destroy();
        m_Dying = false;
    }

    public void eraseAnimation(bool animating)
    {
        m_EraseIcon.SetActive(animating);
    }

    /// <summary>
    /// Moves the piece over 0.1 s to one unit in front of its slot and matches the slot's scale.
    /// Slot is read on every step, so it must stay set until the move ends.
    /// </summary>
    public void placeInSlotAnimation()
    {
        Vector3 fromPos = this.transform.position;
        Vector3 fromScale = this.transform.localScale;

        this.animateT(0.1f,
            (t) =>
            {
                var easingFunction = EasingFunction.Ease.EaseOutQuad;
                transform.position = EasingFunction.EaseVector3(easingFunction, fromPos, Slot.transform.position + Vector3.back, t);
                transform.localScale = EasingFunction.EaseVector3(easingFunction, fromScale, Slot.transform.localScale, t);
            }, null);
    }

    /// <summary>
    /// Recycled follows whether the object is active.
    /// </summary>
    private void OnEnable()
    {
        m_Recycled = false;
    }

    private void OnDisable()
    {
        m_Recycled = true;
    }

    /// <summary>
    /// With a Recycle handler, the erase icon is hidden and the slot unlinked before the event is
    /// raised, then scale and position are reset. Without a handler, the GameObject is destroyed.
    /// </summary>
    public void destroy()
    {
        m_Recycled = true;
        if (Recycle != null)
        {
            eraseAnimation(false);
            Slot = null;
            m_SlotId = null;
            neighbors.Clear();
            Recycle();
            transform.localScale = Vector3.one;
            transform.position = Vector3.zero;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
