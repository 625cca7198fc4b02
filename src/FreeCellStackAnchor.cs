using UnityEngine;

/// <summary>
/// Free cell column that uses the SeqStackAnchor behaviour unchanged.
/// </summary>
public class FreeCellStackAnchor : SeqStackAnchor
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
