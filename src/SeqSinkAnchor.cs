/*
 * Foundation pile: it shows a particle effect chosen by the suit of its first card, and plays that
 * effect when a card arrives from another kind of anchor. It counts recent placements in the
 * shared cardScoreIdx to pick a score sound, and the count returns to 0 ten seconds after the last
 * manual drop.
 */
using UnityEngine;

public class SeqSinkAnchor : CardAnchor
{
    GameObject effect;

    public override void addCard(Card card, System.Action action = null, int delay = 0)
    {

        // A card coming from a different anchor type replaces any caller action with the effect.
        // The delay is always 0.
        if (card.getAnchor() != null && card.getAnchor().anchorType != anchorType) action = playEffect;
        if (cardCount < 1) addEffect(card.getSuit());
        base.addCard(card, action, 0);
        ++cardScoreIdx;
        card.setHidden(false, false);
    }

    /// <summary>
    /// The previous effect, if any, is detached and hidden before the suit's effect is reparented
    /// here at the origin.
    /// </summary>
    void addEffect(int suit)
    {
        if (effect != null)
        {
            effect.transform.parent = null;
            effect.SetActive(false);
        }
        effect = Global.effects[suit];
        effect.transform.SetParent(trans);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(true);
    }

    /// <summary>
    /// Stopping first makes the particles restart even while they are already playing.
    /// </summary>
    public void playEffect()
    {
        if (effect == null) return;
        effect.GetComponent<ParticleSystem>().Stop();
        effect.GetComponent<ParticleSystem>().Play();
    }

    #region Exit
    public override void reset()
    {
        base.reset();
        if (effect != null)
        {
            effect.transform.parent = null;
            effect.SetActive(false);
            effect = null;
        }
    }

    /// <summary>
    /// Drops the effect reference without hiding the effect, unlike reset.
    /// </summary>
    public override void clearCards()
    {
        base.clearCards();
        effect = null;
    }

    /// <summary>
    /// Once the pile empties, the effect reference is dropped without the effect being hidden.
    /// </summary>
    public override Card popCard()
    {
        card = base.popCard();
        card.setMoveEndCallback(null);
        --cardScoreIdx;
        if (cardCount < 1) effect = null;
        return card;
    }
    #endregion

    public override int getAddCardScore()
    {
        return Game.instance.getRules().getSinkAddCardScore();
    }

    public override int getPopCardScore()
    {
        return Game.instance.getRules().getSinkPopCardScore();
    }


    #region Drag
    /// <summary>
    /// Auto-collect drops play no sound. Otherwise the count is clamped to 1 to 10 to pick score1
    /// to score10. A 10 second tween with no properties acts as a timer that resets the count, and
    /// killing earlier tweens restarts it on each drop.
    /// </summary>
    public override void addMovingCard()
    {
        base.addMovingCard();
        if (Game.instance.getCurState() == Game.GameState.AutoCollect)
        {
            return;
        }
        if (cardScoreIdx < 1) cardScoreIdx = 1;
        else if (cardScoreIdx > 10) cardScoreIdx = 10;
        int tempIdx = cardScoreIdx;
        Go.killAllTweensWithTarget(trans);
        Go.to(trans, 10f, new GoTweenConfig()).setOnCompleteHandler((c) => { cardScoreIdx = 0; });
        AudioPlayer.instance.playSound("score" + tempIdx);
    }
    #endregion
}
