using UnityEngine;

/// <summary>
/// The panels UI_Manager switches between, one per UI_State (Result and Result_Continue share one).
/// </summary>
[System.Serializable]
public class uiList
{
	public GameObject goMainUI;
	public GameObject goGameUI;
	public Comp_Play goPlayUI;
	public GameObject goResultUI;
	public GameObject goSettingUI;
	public GameObject goPauseUI;
	public GameObject goChracterUI;
	public GameObject goItemUI;
	public GameObject goResultLevelUI;
}
