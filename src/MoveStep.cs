/*
 * Records one move between anchors by index, with the moved card count, the flags stored as ints
 * through Global.boolToInt, and a score; the parameterless constructor leaves every field at zero.
 */
using UnityEngine;

public class MoveStep
{
	public int fromAnchorIdx;
	public int toAnchorIdx;
	public int moveCount;
    public int unhide;
    public int addDeal;
    public int invert;
    public int score;
	public MoveStep()
	{

	}
    public MoveStep(int fromAnchor, int toAnchor, int count, bool isInvert, bool isUnhide, bool isAddDealCount = false, int score = 0)
    {
        fromAnchorIdx = fromAnchor;
        toAnchorIdx = toAnchor;
        moveCount = count;
        invert = Global.boolToInt(isInvert);
        unhide = Global.boolToInt(isUnhide);
        addDeal = Global.boolToInt(isAddDealCount);
        this.score = score;
    }
}
