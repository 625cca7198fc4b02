using UnityEngine;

/// <summary>
/// Spider column that uses the SeqStackAnchor behaviour unchanged.
/// </summary>
public class SpiderStackAnchor : SeqStackAnchor
{
     void Start()
    {

    }

    // Update is called once per frame
     void Update()
    {

    }

}
