/*
 * Makes sure the object has a triangle mesh, in the editor and at runtime. If the filter has no
 * mesh, one is built from Configs and also given to the collider. When m_IsRotating is set, a loop
 * starts a one-second turn from 0 to 120 degrees every 2 seconds. Each turn blends the material
 * colour between consecutive entries of Configs.TriangleColors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
public class HomeTriangle : MonoBehaviour
{
    private MeshRenderer m_MeshRenderer;
    private MeshFilter m_MeshFilter;

    [SerializeField]
    private bool m_IsRotating;
    
    private void Awake()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_MeshFilter = GetComponent<MeshFilter>();

        // An existing mesh is kept. The collider always gets whichever mesh the filter ends up
        // with.
        if (m_MeshFilter.sharedMesh == null)
        {
            m_MeshFilter.sharedMesh = Triangle.getTriangleMesh(
                Configs.TriangleRadius,
                Configs.TrianglePadding
            );
        }

        MeshCollider mc = GetComponent<MeshCollider>();
        mc.sharedMesh = m_MeshFilter.sharedMesh;
    }

    private void Start()
    {
        if (m_IsRotating) {
            StartCoroutine(rotateAnimation());
        }
    }

    private IEnumerator rotateAnimation()
    {
        int colorId = 0;
        int nextColorId = 1;
        while (true) {
            // The loop yields only on this wait, so a new one-second animation starts every 2
            // seconds.
            yield return new WaitForSeconds(2.0f);
            this.animateT(1.0f, t => {
                // Each turn goes from 0 to 120 degrees, not from the current angle. EaseInOutBack
                // overshoots both ends slightly.
                transform.rotation = Quaternion.Euler(0, 0, EasingFunction.EaseFloat(EasingFunction.Ease.EaseInOutBack, 0, 120, t));
                // Accessing material gives this renderer its own material instance, so other
                // triangles are not recoloured.
                m_MeshRenderer.material.color = EasingFunction.EaseColor32(EasingFunction.Ease.EaseInOutSine, Configs.TriangleColors[colorId], Configs.TriangleColors[nextColorId], t);
            }, () => {
                colorId++;
                // Indices wrap modulo Length - 1. For example, with 4 colours colorId runs 0, 1,
                // 2, 0 and index 3 is not reached.
                colorId %= (Configs.TriangleColors.Length - 1);

                nextColorId++;
                nextColorId %= (Configs.TriangleColors.Length  - 1);
            });
        }
    }
}
