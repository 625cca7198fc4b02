/*
 * At start, merges every child mesh into one mesh on this object, keeping each source as its own
 * submesh with its own material, and then destroys the child objects that held them.
 */
using UnityEngine;

public class CombineMeshes : MonoBehaviour
{
    private MeshFilter[] filters;
    private MeshRenderer[] renders;
    // Use this for initialization
    void Start()
    {
        filters = GetComponentsInChildren<MeshFilter>();
        renders = GetComponentsInChildren<MeshRenderer>();
        Combine();
    }

    private void Combine()
    {
        MeshFilter mf = gameObject.AddComponent<MeshFilter>();
        MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
        CombineInstance[] combineInst = new CombineInstance[filters.Length];
        Material[] mats = new Material[filters.Length];
        int j = 0;
        foreach(MeshFilter f in filters)
        {
            combineInst[j] = new CombineInstance()
            {
                mesh = f.mesh,
                transform = f.transform.localToWorldMatrix
            };
            // Pairs renderer j with filter j, relying on both GetComponentsInChildren arrays
            // listing children in the same order.
            mats[j] = renders[j].sharedMaterial;
            j++;
            Destroy(f.gameObject);
        }
        // Passing false for mergeSubMeshes keeps one submesh per source, so material j applies to
        // mesh j; passing true for useMatrices bakes each child's world transform into its
        // vertices.
        mf.mesh.CombineMeshes(combineInst, false, true);
        mr.sharedMaterials = mats;
        transform.localScale = Vector3.one;
    }
}
