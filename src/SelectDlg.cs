/*
 * Dialog offering one setting picked by curtype. show calls init, which scrolls the list to the
 * top, loads the saved index from LocalDB, switches that item's toggle on and routes each item's
 * callback to onToggleChange. A change applies the item's id through Game.instance and saves the
 * index. onHideCallback runs after the hide animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class SelectDlg : BaseUI {

	public enum Type{
		CardBack = 0,
		CardFace = 1, 
		Theme = 2,
		Language = 3,
		None = 4
	}


	int selectId;
	public Type curtype;
	
	public ScrollRect scollRect;
	public ToggleItem[] items;

	public Action onHideCallback;

	public override void show( object body = null , Action showCompleteEvent = null) {
	
		base.show (body , showCompleteEvent);

		init ();
	}

	public override void HideAnimationEnd (bool immediate)
	{
		base.HideAnimationEnd (immediate);

		if (onHideCallback != null) {
			onHideCallback ();
		}
	}
	
	public void init(){
	
		scollRect.normalizedPosition = Vector2.one;

		// Type.None matches no case, so selectId keeps its previous value.
		switch (curtype) {

		case Type.CardBack:
			selectId = LocalDB.getCardBackId ();	
			// The last item is only switched on here; otherwise its active state is left as it
			// was.
			if(LocalDB.HasKeyHasShare())
			{
				items[items.Length - 1].gameObject.SetActive(true);
			}
			break;
		case Type.CardFace:
			selectId = LocalDB.getCardFaceId ();
			break;
		case	Type.Theme:
			selectId = LocalDB.getThemeId ();
			break;
		case Type.Language:
			selectId = LocalDB.getLanguageId ();
			break;

		}



		for(int i = 0 ; i < items.Length ; i++){
		// Only the toggle at selectId is set; the other toggles keep their current state.
		if (i == selectId ) {
				items[i].GetComponentInChildren<Toggle>().isOn = i == selectId;
			}
			items [i].callback = onToggleChange;

		}
		
	}
	
	/// <summary>
	/// id is an item index: Game gets items[id].id, while LocalDB stores id itself, which init
	/// reads back as selectId.
	/// </summary>
	public void onToggleChange(int id){

		switch (curtype) {
		case Type.CardBack:
			Game.instance.changeCardBack(items[id].id);
			LocalDB.updateCardBackId(id);
			break;
		case Type.CardFace:
			Game.instance.changeCardFace(items[id].id);
			LocalDB.updateCardFaceId(id);
			break;
		case Type.Theme:
			Game.instance.changeTheme(items[id].id);
			LocalDB.updateThemeId(id);
			break;
		case Type.Language:
			// Choosing the current language again returns early, so the language and help text are
			// not reset.
			if(id == LocalDB.getLanguageId()){
				return ;
			}
			Game.instance.changeLanguage(items[id].id);
			LocalDB.updateLanguageId(id);
			Global.ResetHelpText();

			break;
		
		}
		
	}
	
	public void onCancle(){
		hide (false , null);
	}
}
