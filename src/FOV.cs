/*
 * Computes the four corners of the camera's near and far clip planes in world space once at start,
 * then draws each plane as a red rectangle gizmo. The corners are not recomputed when the camera
 * moves.
 */
using UnityEngine;

public class FOV : MonoBehaviour {
    public Camera camera;
    Vector3[] near, far;
    void Start()
    {
        CalPlane(camera.nearClipPlane, out near);
        CalPlane(camera.farClipPlane, out far);
    }

    private void OnDrawGizmos()
    {
        if (near == null || far == null)
            return;
        Gizmos.color = Color.red;
        // Joins corner i to corner i+1 and closes the loop from corner 3 back to corner 0.
        for (int i = 0; i < 4; i++)
        {
            if(i == 3)
            {
                Gizmos.DrawLine(near[i], near[0]);
                break;
            }
            Gizmos.DrawLine(near[i], near[i + 1]);
        }

        for (int i = 0; i < 4; i++)
        {
            if (i == 3)
            {
                Gizmos.DrawLine(far[i], far[0]);
                break;
            }
            Gizmos.DrawLine(far[i], far[i + 1]);
        }
    }

    void CalPlane(float distance, out Vector3[] verts)
    {
        verts = new Vector3[4];
        float radian = camera.fieldOfView * 0.5f * Mathf.PI / 180f;
        // Half-height of the plane at this distance. For example, a 60 degree field of view at
        // distance 10 gives 10 × tan(30°) ≈ 5.77, and an aspect of 1.5 makes the half-width 8.66.
        float vertical = distance * Mathf.Tan(radian);
        float horizontal = vertical * camera.aspect;
        //ur
        verts[0] = camera.transform.TransformPoint(new Vector3(horizontal, vertical, distance));
        //dr
        verts[1] = camera.transform.TransformPoint(new Vector3(horizontal, -vertical, distance));
        //dl
        verts[2] = camera.transform.TransformPoint(new Vector3(-horizontal, -vertical, distance));
        //ul
        verts[3] = camera.transform.TransformPoint(new Vector3(-horizontal, vertical, distance));
    }

}
