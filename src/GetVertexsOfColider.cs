/*
 * Computes the eight world-space corners of this object's BoxCollider once at start, then draws
 * the box's edges and a small sphere at each corner as red gizmos. Each corner is the collider
 * center plus half the size, with a sign chosen for each axis, moved into world space by this
 * transform.
 */
using UnityEngine;

public class GetVertexsOfColider : MonoBehaviour {
    private BoxCollider collider;
    /// <summary>
    /// Indices 0 to 3 hold the bottom face (negative Y) and 4 to 7 the top face, so vertex i+4 sits
    /// directly above vertex i.
    /// </summary>
    private Vector3[] vertexs = new Vector3[8];

    void Start ()
    {
        collider = this.GetComponent<BoxCollider>();
        GetVertexs();
    }

    private void GetVertexs()
    {
        Debug.Log(collider.center);
        Debug.Log(collider.bounds.center);

        // For a unit cube centered at the origin, vertex 0 is (-0.5, -0.5, -0.5) in local space
        // before TransformPoint applies position, rotation and scale.
        vertexs[0] = transform.TransformPoint(collider.center - collider.size * 0.5f);
        vertexs[1] = transform.TransformPoint(collider.center + new Vector3(collider.size.x, -collider.size.y, -collider.size.z) * 0.5f);
        vertexs[2] = transform.TransformPoint(collider.center + new Vector3(collider.size.x, -collider.size.y, collider.size.z) * 0.5f);
        vertexs[3] = transform.TransformPoint(collider.center + new Vector3(-collider.size.x, -collider.size.y, collider.size.z) * 0.5f);
        // Subtracting (x, -y, z) gives the corner (-x, +y, -z), the top counterpart of vertex 0.
        vertexs[4] = transform.TransformPoint(collider.center - new Vector3(collider.size.x, -collider.size.y, collider.size.z) * 0.5f);
        vertexs[5] = transform.TransformPoint(collider.center + new Vector3(collider.size.x, collider.size.y, -collider.size.z) * 0.5f);
        vertexs[6] = transform.TransformPoint(collider.center + new Vector3(collider.size.x, collider.size.y, collider.size.z) * 0.5f);
        vertexs[7] = transform.TransformPoint(collider.center + new Vector3(-collider.size.x, collider.size.y, collider.size.z) * 0.5f);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Edges 0 to 3 form one four-cycle and 4 to 7 the other; the last four lines join index i
        // to i+4.
        Gizmos.DrawLine(vertexs[0], vertexs[1]);
        Gizmos.DrawLine(vertexs[1], vertexs[2]);
        Gizmos.DrawLine(vertexs[2], vertexs[3]);
        Gizmos.DrawLine(vertexs[3], vertexs[0]);
        
        Gizmos.DrawLine(vertexs[4], vertexs[5]);
        Gizmos.DrawLine(vertexs[5], vertexs[6]);
        Gizmos.DrawLine(vertexs[6], vertexs[7]);
        Gizmos.DrawLine(vertexs[7], vertexs[4]);
        
        Gizmos.DrawLine(vertexs[0], vertexs[4]);
        Gizmos.DrawLine(vertexs[1], vertexs[5]);
        Gizmos.DrawLine(vertexs[2], vertexs[6]);
        Gizmos.DrawLine(vertexs[3], vertexs[7]);

        // The 0.1 radius is in world units, so the spheres keep their size whatever the box's
        // scale.
        Gizmos.DrawSphere(vertexs[0], 0.1f);
        Gizmos.DrawSphere(vertexs[1], 0.1f);
        Gizmos.DrawSphere(vertexs[2], 0.1f);
        Gizmos.DrawSphere(vertexs[3], 0.1f);
        Gizmos.DrawSphere(vertexs[4], 0.1f);
        Gizmos.DrawSphere(vertexs[5], 0.1f);
        Gizmos.DrawSphere(vertexs[6], 0.1f);
        Gizmos.DrawSphere(vertexs[7], 0.1f);
    }
}
