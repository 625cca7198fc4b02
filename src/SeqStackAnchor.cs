using UnityEngine;

/// <summary>
/// Shared base for sequence stacks, adding nothing to CardAnchor.
/// </summary>
public class SeqStackAnchor : CardAnchor 
{


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
