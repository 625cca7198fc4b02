using UnityEngine;

/// <summary>
/// Free cell pile with no behaviour of its own beyond the base pile.
/// </summary>
public class FreeCellHold : CardAnchor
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
