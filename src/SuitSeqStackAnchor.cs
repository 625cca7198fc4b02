using UnityEngine;

/// <summary>
/// Suit sequence column that uses the SeqStackAnchor behaviour unchanged.
/// </summary>
public class SuitSeqStackAnchor : SeqStackAnchor
{
     void Start()
    {

    }

    // Update is called once per frame
     void Update()
    {

    }

}
