/*
 * Drives an Animator through the 动画状态 values by setting its integer "State" parameter to each
 * value's position in the enum, so 选中状态 becomes 3. Show() schedules 普通状态 and 进场状态, each through
 * DelayInvoke.start with its own delay field. A press while in 普通状态 switches to 选中状态, and after
 * 选中动画时长 back to 普通状态. The component flagged as the last entry or exit animation reports
 * completion to 界面.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Animator))]
public class AnimatorControler : MonoBehaviour
{
	public enum 动画状态
	{
		静止状态,
		进场状态,
		普通状态,
		选中状态,
		出场状态,
	}
	
	private Collider _collider;

	[HideInInspector]
	public Animator 动画;

	/// <summary>
	/// A negative delay or duration turns the matching animation off, because its play method then
	/// returns without scheduling anything.
	/// </summary>
	public float 进场动画延时;
	public float 普通动画延时 = 1f;
	public float 出场动画延时 = -1f;
	public float 选中动画时长 = -1f;
	
	
	public bool 最后一个进场动画;
	
	public bool 最后一个出场动画;

	public BaseUI 界面;

	public Collider collider
	{
		get
		{
			if (_collider == null)
			{
				_collider = GetComponent<Collider>();
			}

			return _collider;
		}
	}
	
	[HideInInspector]
	public bool 动画延时中
	{
		get
		{
			return gameObject.activeInHierarchy && enabled && 当前状态 == 动画状态.进场状态;
		}
	}
    
	private 动画状态 当前状态;
	
	public void 播放音效(string soundName)
	{
		int index = AudioPlayer.soundNames.IndexOf(soundName);
		if (index > -1)
		{
			AudioPlayer.instance.playSound(index);
		}
	}

	public void 播放音乐(string musicName)
	{
		int index = AudioPlayer.soundNames.IndexOf(musicName);
		if (index > -1)
		{
			AudioPlayer.instance.playMusic(index);
		}
	}

	public void 所有进场动画播放完毕()
	{
		if (最后一个进场动画 && 界面 != null)
		{
			界面.ShowAnimationEnd();
		}
	}

	public void 所有出场动画播放完毕()
	{
		if (最后一个出场动画 && 界面 != null)
		{
			界面.HideAnimationEnd(false);
		}
	}
	
	public void 选中动画结束()
	{
		
	}
	
	public void 出场动画结束()
	{
		
	}
	
	public void 普通动画结束()
	{
		
	}
	
	public void 进场动画结束()
	{
		
	}
	
	void Start ()
    {
	    动画 = GetComponent<Animator>();
	}
	
	public void Show()
	{
		if (enabled)
		{
			播放普通动画();
			播放进场动画();
		}
	}

	private void 转换状态(动画状态 状态)
	{
		// State changes on an inactive or disabled object are dropped, including scheduled ones
		// that fire after the object was hidden or disabled.
		if (!gameObject.activeInHierarchy || !enabled)
		{
			return;
		}
		当前状态 = 状态;
		动画.SetInteger("State", (int)状态);
	}

	public void 播放进场动画()
	{
		if (进场动画延时 < 0 || !gameObject.activeInHierarchy || !enabled)
		{
			return;
		}

		// The collider stays off until the entry state is applied, so presses cannot reach OnPress
		// during the entry delay.
		if (collider != null)
		{
			collider.enabled = false;
		}
		
		StartCoroutine(DelayInvoke.start(() =>
		{
			转换状态(动画状态.进场状态);
			if (collider != null)
			{
				collider.enabled = true;
			}
		}, 进场动画延时));
	}
	
	public void 播放普通动画()
	{
		if (普通动画延时 < 0 || !gameObject.activeInHierarchy || !enabled)
		{
			return;
		}
		
		StartCoroutine(DelayInvoke.start(() =>
		{
			转换状态(动画状态.普通状态);
		}, 普通动画延时));
	}
	public void 播放选中动画()
	{
		if (选中动画时长< 0 || !gameObject.activeInHierarchy || !enabled)
		{
			return;
		}
		转换状态(动画状态.选中状态);
		StartCoroutine(DelayInvoke.start(() =>
		{
			转换状态(动画状态.普通状态);
		}, 选中动画时长));
	}
	
	public void 播放出场动画()
	{
		if (出场动画延时 < 0 || !gameObject.activeInHierarchy || !enabled)
		{
			return;
		}
		StartCoroutine(DelayInvoke.start(() =>
		{
			转换状态(动画状态.出场状态);
		}, 出场动画延时));
	}

	void OnPress(bool isOver)
	{
		// Only 普通状态 accepts a press, so presses during entry, exit or an ongoing selection are
		// ignored.
		if (enabled && 当前状态 == 动画状态.普通状态 && gameObject.activeInHierarchy)
		{
			播放选中动画();
		}
	}
}
