/*
 * Switches between UI panels by a single UI_State: Set_State records the state, shows only the
 * matching panel, runs that state's refresh, then adjusts Time.timeScale. Start enters Play, and
 * other screens drive it through Set_State and UpdateUI.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Manager : Singleton_Destroy<UI_Manager> {
	public uiList 			uiList;
	public  static UI_Manager		Instance {
		get { return Singleton_Destroy<UI_Manager>.InstanceBase; }
	}

	public UI_State 		uiState {get; private set;}



	void Start()
	{
		Set_State ( UI_State.Play );	
	}

	public void Set_State(UI_State p_State)
	{
		UI_State prev = uiState;

        uiState = p_State;

        Update_Active ();
        UpdateUI ();

		// Time scale changes only on a real transition: entering Pause sets 0, entering any other
		// state sets 1, and re-setting the current state leaves it alone, so Pause to Pause stays
		// 0.
		if( prev != p_State && p_State == UI_State.Pause ) {
			Time.timeScale = 0.0f;
		} else  if( prev != p_State && p_State != UI_State.Pause ) {
			Time.timeScale = 1;
		} 
	}

	public void Set_State(string p_String)
	{
		// IsDefined matches enum names exactly, case included; an unknown string is ignored and
		// the state stays the same.
		if(System.Enum.IsDefined(typeof(UI_State), p_String))
		{
			Set_State((UI_State)System.Enum.Parse(typeof(UI_State), p_String));
		}
		else
		{

		}
	}

	public UI_State GetState()
	{
		return uiState;
	}

	public void Update_Active()
	{
		// Result and Result_Continue share one panel; None matches no panel, so every panel is
		// hidden.
		uiList.goMainUI.SetActive ( uiState == UI_State.Main );
		uiList.goGameUI.SetActive ( uiState == UI_State.Game );
		uiList.goPlayUI.gameObject.SetActive ( uiState == UI_State.Play );
		uiList.goResultUI.SetActive ( uiState == UI_State.Result || uiState == UI_State.Result_Continue );
		uiList.goSettingUI.SetActive ( uiState == UI_State.Setting );
		uiList.goPauseUI.SetActive ( uiState == UI_State.Pause );
		uiList.goChracterUI.SetActive ( uiState == UI_State.Character );
		uiList.goItemUI.SetActive ( uiState == UI_State.Item );

		uiList.goResultLevelUI.SetActive ( uiState == UI_State.Result_Stage );
	}

	public void UpdateUI()
	{
		switch (uiState) {
		case UI_State.None:
			break;
		case UI_State.Main:
			break;

		case UI_State.Game:
			uiList.goGameUI.GetComponent<Comp_Game> ().UpdateUI ();
			break;

		case UI_State.Play:
			break;

		case UI_State.Result:
			// NOTE : 결과 창 누르고 나서 게임으로 다시 복귀하기 위해서는 이런 로직 필요함.
			// NOTE : 이 로직이 있는 이유는 레벨은 다시 로드하지 않고 게임모드를 변경하기 위해서 게임 오버에서 오토 모드 이동을 클릭 할 때만 
			// 			이쪽으로 진입한다.
			LevelManager.Instance.LoadLevel("jump", false);
			GameManager.Instance.gameState = eGameState.GS_UI;
			break;

		case UI_State.Result_Continue:
			uiList.goResultUI.GetComponent<Comp_Result>().ShowContinuePopup();
			break;

		case UI_State.Setting:
			break;

		case UI_State.Pause:
			break;

		case UI_State.Character:
			// UI_Character's currCharIndex setter and theme tabs reach this branch to refresh the
			// Comp_Character view.
			uiList.goChracterUI.GetComponentInChildren<Comp_Character>().UpdateUI ();
			break;

		case UI_State.Item:
			break;

		case UI_State.Result_Stage:
			break;
		}
	}

	public void UpdatePerfectEffectUI() {
		// Skips while the game panel is hidden, and tolerates a missing Comp_Game.
		if( !uiList.goGameUI.activeSelf ) {
			return;
		}
		Comp_Game game_comp = uiList.goGameUI.GetComponent<Comp_Game> ();
		if (game_comp != null) {
			game_comp.UpdatePerfectEffectUI();
		}
	}

	public void UpdateComboEffectUI() {
		if( !uiList.goGameUI.activeSelf ) {
			return;
		}
		Comp_Game game_comp = uiList.goGameUI.GetComponent<Comp_Game> ();
		if (game_comp != null) {
			game_comp.UpdateComboEffectUI();
		}
	}
}
