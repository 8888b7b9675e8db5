/*
 * Creates popups from prefabs listed in a data asset loaded from Resources, placing each under a
 * root object found by name, and closes them again. A PopupList value is used directly as the
 * index into the prefab array, so the enum order must match the asset's order. Every child of the
 * root counts as an open popup.
 */
using UnityEngine;
using System;

public class PopupGenerator : Singleton<PopupGenerator>
{

	private InstantPopupDataObject  _popupDatas;

	[SerializeField]
	private GameObject _popupRoot;
	private GameObject[] _popupPrefabs;

	public enum PopupList
	{
		SelectMissionHelp,
		MissionHelp,
		ScoreHelp,
		TeamIconSelect,
		EditTeam,
		Award,
		Alert,
		Loading,
	}

	private void Awake()
	{
		_popupDatas = Resources.Load<InstantPopupDataObject>("Datas/InstantPopupData");
		_popupPrefabs = _popupDatas.PopupPrefabs;
		GetPopupRoot();
	}

	GameObject GetPopup(int index)
	{
		// Loads the data here when a popup is requested before Awake has run.
		if(_popupDatas == null)
		{
			_popupDatas = Resources.Load<InstantPopupDataObject>("Datas/InstantPopupData");
			_popupPrefabs = _popupDatas.PopupPrefabs;
			GetPopupRoot();
		}
		return _popupPrefabs[index];
	}

	GameObject GetPopupRoot()
	{
		if(_popupRoot == null)
		{
			_popupRoot = GameObject.Find(_popupDatas.PopupRootName);
		}
		return _popupRoot;
	}

	public bool IsShowingPopup()
	{
		// Any child under the root counts, whatever its type.
		return GetPopupRoot().transform.childCount > 0;
	}

	public void ClearPopups()
	{
		foreach(Transform iter in GetPopupRoot().transform)
		{
			// Every child of the root is expected to carry an InstancePopup_Base component.
			iter.gameObject.GetComponent<InstancePopup_Base>().Close();
		}
	}

	public void ClearPopups(Type TargetType)
	{
		foreach (Transform iter in GetPopupRoot().transform)
		{
			if(iter.gameObject.GetComponent(TargetType) != null)
			{
				iter.gameObject.GetComponent<InstancePopup_Base>().Close();
			}
		}
	}
	public InstancePopup_Base MakePopup(PopupList targetPopup)
	{
		GameObject targetPrefab = GetPopup((int)targetPopup);
		GameObject Root = GetPopupRoot();
		
		return GameObject.Instantiate(targetPrefab, Root.transform).GetComponent<InstancePopup_Base>();
	}
}
