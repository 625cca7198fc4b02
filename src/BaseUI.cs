/*
 * Shows and hides a UI panel with fade and per-button animations. The first show caches the
 * transform and walks the hierarchy once to collect ButtonAnimation components and raycast-enabled
 * Images. Each show then zeroes the fade alphas, activates the object, blocks raycasts and starts
 * the enter animations. When every button animation has reported through AnimationEnd,
 * ShowAnimationEnd restores raycasts and fires the stored show callback once. Hide stops tweens,
 * starts the exit animations, deactivates the object and fires the stored hide callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class BaseUI : MonoBehaviour
{
    /// <summary>
    /// transform of BaseUI; force better performance.
    /// </summary>
    [HideInInspector]
    public Transform trans;
    public FadeInAnimation showBeforeAnimation;
    public FadeInAnimation showAfterAnimation;
    protected List<ButtonAnimation> ButtonAnimationList;
    protected List<Image> RaycastTargetList;

    /// <summary>
    /// Completion callbacks are kept until their stage ends and then cleared; passing null to show
    /// or hide leaves an earlier stored callback in place.
    /// </summary>
    private Action hideEvent = null;
    private Action showEvent = null;

    private int count = 0;

    public virtual void show(object body = null, Action showCompleteEvent = null)
    {
        if (showCompleteEvent != null)
        {
            showEvent = showCompleteEvent;
        }
        if (trans == null)
        {
            trans = this.transform;
        }

        // The lists are built only on the first show, so children added later are never tracked.
        if (ButtonAnimationList == null)
        {
            ButtonAnimationList = new List<ButtonAnimation>();
            RaycastTargetList = new List<Image>();
            AddButtonAnimationAndRaycastTargetList(trans);
        }

        if (showAfterAnimation != null)
        {
            showAfterAnimation.SetAlpha(0f);
        }
        if (showBeforeAnimation != null)
        {
            showBeforeAnimation.SetAlpha(0f);
        }

        gameObject.SetActive(true);

        // Raycasts stay off until all enter animations finish, so taps during the animation are
        // ignored.
        disableRaycastTarget();
        PlayShowAnimation();
    }
    public virtual void hide(bool immediate = false, Action hideCompleteEvent = null)
    {
        if (hideCompleteEvent != null)
        {
            hideEvent = hideCompleteEvent;
        }

        PlayHideAnimation(immediate);
    }
    protected virtual void PlayShowAnimation()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (showBeforeAnimation != null)
        {
            showBeforeAnimation.OnEnter();
        }

        count = 0;
        if (ButtonAnimationList != null && ButtonAnimationList.Count > 0)
        {
            for (int i = 0; i < ButtonAnimationList.Count; i++)
            {
                // Each button animation gets this object and the name AnimationEnd; with N
                // buttons, the show completes on the Nth AnimationEnd call.
                ButtonAnimationList[i].OnEnter(this.gameObject, "AnimationEnd");
            }
        }
        else
        {
            // With no button animations nothing would call AnimationEnd, so the show finishes at
            // once.
            ShowAnimationEnd();
        }

        if (showAfterAnimation != null)
        {
            showAfterAnimation.OnEnter();
        }
    }

    public void AnimationEnd()
    {
        count++;
        if (count >= ButtonAnimationList.Count)
        {
            count = 0;
            ShowAnimationEnd();
        }
    }
    public virtual void ShowAnimationEnd()
    {
        enableRaycastTarget();
        if (showEvent != null)
        {
            showEvent();
            showEvent = null;
        }
    }

    /// <summary>
    /// Depth-first walk that stops at any child carrying its own BaseUI, leaving nested panels to
    /// manage their own animations and raycasts. Only Images whose raycastTarget is on at
    /// collection time are recorded, so ones that are off at first show are never switched on.
    /// </summary>
    protected void AddButtonAnimationAndRaycastTargetList(Transform parent)
    {
        if (parent.GetComponent<ButtonAnimation>() != null)
        {
            ButtonAnimationList.Add(parent.GetComponent<ButtonAnimation>());
        }

        if (parent.GetComponent<Image>() != null)
        {
            if (parent.GetComponent<Image>().raycastTarget)
                RaycastTargetList.Add(parent.GetComponent<Image>());
        }

        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).GetComponent<BaseUI>() != null) { continue; }
            AddButtonAnimationAndRaycastTargetList(parent.GetChild(i));
        }
    }
    public virtual void disableRaycastTarget()
    {
        for (int i = 0; i < RaycastTargetList.Count; i++)
        {
            RaycastTargetList[i].raycastTarget = false;
        }
    }

    public virtual void enableRaycastTarget()
    {
        for (int i = 0; i < RaycastTargetList.Count; i++)
        {
            RaycastTargetList[i].raycastTarget = true;
        }
    }
    protected virtual void PlayHideAnimation(bool immediate)
    {
        // When the object is already inactive nothing happens, and a stored hide callback stays
        // pending for a later hide.
        if (!gameObject.activeSelf)
        {
            return;
        }

        iTween.Stop();
        HideAnimationEnd(immediate);
    }

    public virtual void HideAnimationEnd(bool immediate)
    {
        if (showAfterAnimation != null)
        {
            showAfterAnimation.OnExit(immediate);
        }

        if (ButtonAnimationList != null)
        {
            for (int i = 0; i < ButtonAnimationList.Count; i++)
            {
                ButtonAnimationList[i].OnExit();
            }
        }

        if (showBeforeAnimation != null)
        {
            showBeforeAnimation.OnExit(immediate, this.gameObject, "setActiveFalse");
        }
        else
        {
            setActiveFalse();
        }

        if (hideEvent != null)
        {
            hideEvent();
            hideEvent = null;
        }
    }

    public void setActiveFalse()
    {
        if (gameObject.activeInHierarchy)
            gameObject.SetActive(false);
    }
}
