/*
 * Holds a target object and parameters for the start, update and complete stages of an animation,
 * with empty virtual hooks for subclasses to override.
 */
using UnityEngine;

public class BaseUIAnimation {

	public GameObject onstarttarget;
	public System.Object onstartparams;

	public GameObject onupdatetarget;
	public System.Object onupdateparams;

	public GameObject oncompletetarget;
	public System.Object oncompleteparams;

	public BaseUIAnimation ()
	{
	}

	public virtual void OnStart()
	{
	}

	public virtual void OnComplete()
	{
	}

	public virtual void OnUpdate()
	{
	}

}
