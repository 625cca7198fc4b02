/*
 * Holds one hint: the source anchor, the target anchor and the cards to move.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromptInfo {
    public CardAnchor fromAnchor;
    public CardAnchor toAnchor;
    public Card[] findList;

    public PromptInfo()
    {

    }
}
