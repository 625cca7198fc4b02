/*
 * Pile that fans cards downward and takes its add and remove scores from the rules.
 */
using UnityEngine;

public class GenericAnchor : CardAnchor
{


    /// <summary>
    /// Face-down cards step by HIDDEN_SPACE_Y and face-up ones by spaceY: with 2 hidden and spaceY
    /// 35, index 4 sits at y -(52 + 70) = -122.
    /// </summary>
    protected override Vector2 getCardPos(int idx)
    {
        Vector2 t = new Vector2(0, 0);

        if (idx < hiddenCount)
        {
            t.y -= idx * HIDDEN_SPACE_Y;
        }
        else
        {
            t.y -= hiddenCount * HIDDEN_SPACE_Y + (idx - hiddenCount) * spaceY;
        }
        return t;
    }

    public override int getAddCardScore()
    {
        return Game.instance.getRules().getGenericAddCardScore();
    }

    public override int getPopCardScore()
    {
        return Game.instance.getRules().getGenericPopCardScore();
    }
}
