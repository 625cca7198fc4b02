/*
 * Places each card at the local position AnimatorCtrl holds for its index.
 */
using UnityEngine;

public class AnimatorAnchor : CardAnchor
{
	
	protected override Vector2 getCardPos (int idx)
	{
		return AnimatorCtrl.Instance.GetTransInfo (idx).localposition;
	}

}
