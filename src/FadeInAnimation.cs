/*
 * Fades a panel through a CanvasGroup's alpha, creating the group on demand, using iTween value
 * tweens that ignore time scale. The type decides which directions animate. Show and ShowAndHide
 * fade in from 0 to 1, while Hide and ShowAndHide fade out from 1 to 0.4. Any direction that does
 * not animate jumps straight to 1 or 0. While hiding, the tween also drives the Y scale, so the
 * panel shrinks to 0.4 height as it fades; OnEnter resets the scale to one.
 */
using UnityEngine;

public class FadeInAnimation : MonoBehaviour {
	public enum Type{
		None = 0,
		Show = 1,
		Hide = 2,
		ShowAndHide = 3
	}

	private CanvasGroup group;

	private RectTransform rTrans;

	public Type type = Type.Show;

	private bool showing;

	public float duration = 0.3f;

	public CanvasGroup Group
	{
		get
		{
			if (group == null)
			{
				group = GetComponent<CanvasGroup>();
				if (group == null){
					group = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return group;
		}
	}

	public RectTransform RTrans
	{
		get
		{
			if (rTrans == null)
			{
				rTrans = GetComponent<RectTransform>();
			}
			return rTrans;
		}         
	}

	public void OnEnter()
	{
        RTrans.localScale = Vector3.one;
		showing = true;

		if (type == Type.None || type == Type.Hide)
		{
			Group.alpha = 1;
		}          
		else{
			iTween.ValueTo(gameObject,iTween.Hash("from", 0f, "to", 1f, "time", duration,"ignoretimescale",true, 
				"onupdate", "SetAlpha", "onupdatetarget", gameObject));
		}         
	}

	/// <summary>
	/// Receives iTween's onupdate value boxed as an object. The showing flag keeps the fade-in from
	/// touching the scale.
	/// </summary>
	void SetAlpha(object obj)
	{
		Group.alpha = (float)obj;
		if(showing)return;
		RTrans.localScale = new Vector3(1,(float)obj,1);
	}

	public void SetAlpha(float alpha)
	{
		Group.alpha = alpha;
	}

	public void OnExit(bool Immediate)
	{
		showing = false;
		if (Immediate){
			Group.alpha = 0;
			return;
		}

        if (type == Type.None || type == Type.Show)
        {
            Group.alpha = 0;
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.4f, "time", duration, "ignoretimescale", true,
                "onupdate", "SetAlpha", "onupdatetarget", gameObject));
        }   
	}

    public void OnExit(bool Immediate, GameObject go, string callback)
    {
        showing = false;
        if (Immediate)
        {
            Group.alpha = 0;
            go.SendMessage(callback);
            return;
        }

        if (type == Type.None || type == Type.Show)
        {
            Group.alpha = 0;
            go.SendMessage(callback);
        }
        else
        {
            // The callback runs only when the tween finishes, whereas the immediate paths above
            // message it at once.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.4f, "time", duration, "ignoretimescale", true,
                "onupdate", "SetAlpha", "onupdatetarget", gameObject, "oncomplete", callback, "oncompletetarget", go));
        }
    }
}
