/*
 * Base for menus: Enter runs the OnEnter hook before showing the object, and Exit runs OnExit
 * before hiding it.
 */
using DG.Tweening;
using UnityEngine;

public class UIMenu_Base : MonoBehaviour
{
    public void Enter()
	{
		OnEnter();
		gameObject.SetActive(true);

	}

	public void Exit()
	{
		OnExit();
		gameObject.SetActive(false);
	}

	protected virtual void OnEnter()
	{

	}
	protected virtual void OnExit()
	{

	}
}
