/*
 * Pause popup with no controls of its own: the clock stops at time scale 0 once its show animation
 * ends and resumes at 1 once its hide animation ends.
 */
using UnityEngine;
using XUtils;

public class PauseDlg : BasePopupUI
{
    void Awake()
    {
        trans = transform;
    }

    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
        Time.timeScale = 0f;
    }

    public override void HideAnimationEnd(bool immediate)
    {
        base.HideAnimationEnd(immediate);
        Time.timeScale = 1f;
    }
}
