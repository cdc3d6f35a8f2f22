/*
 * Fills the character selection panel for the character that UI_Character currently points at.
 * UpdateUI sets the name, map, coin and owned-count texts, then calls Update_ButtonType.
 * Update_ButtonType hides every button and chooses a single one from ownership and the acquire
 * condition. For counter-based conditions, CheckCharacterUnlock grants the character as soon as
 * the requirement is met and redraws the buttons. The Escape key and onClick_PrevState both return
 * to the play state and restore the world rendering for the current theme.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class Comp_Character : MonoBehaviour
{
	public UI_Character uiChar;
	public CharacterSelectType buttonType;

	public Text descriptionText;
	public Text coinText;
	public Text characterCntText;
	public Text mapNameText;
	public Text characterNameText;


	void Start ()
	{
	}

	void Set_CharacterName(string p_Name)
	{
		characterNameText.text = p_Name;
	}

	void Set_MapName(eTheme p_Theme)
	{
		// A balloon-only character shows the fixed text "Random" instead of its theme's map name.
		if(uiChar.GetCurrentCharacter().IsBalloonOnly)
		{
			mapNameText.text = "Random";
		}
		else
		{
			mapNameText.text = GameManager.Instance.GetMapNameByTheme(p_Theme);
		}
	}

	void Set_Coin(int p_Coin)
	{
		coinText.text = p_Coin.ToString();
	}

	void Set_CharacterCount(int p_CurrCnt, int p_MaxCnt)
	{
		characterCntText.text = string.Format("{0}/{1}", p_CurrCnt, p_MaxCnt);
	}

	/// <summary>
	/// Every button object is hidden and the description cleared first, so only the branch chosen
	/// below leaves a button visible.
	/// </summary>
	public void Update_ButtonType()
	{
		eTheme myTheme = uiChar.GetCurrentCharacter().Theme;
		bool bIhaveChar = DataManager.Instance.DoIHaveThisCharacter( uiChar.GetCurrentCharacter().ID );
		int coins = DataManager.Instance.Coin;
		// The crain price is always looked up for the sky theme, whatever the character's theme.
		int crainCoins = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);

		//--------------------------------
		buttonType.goNoMoney.SetActive(false);
		buttonType.goBuy.SetActive(false);
		buttonType.goSelect.SetActive(false);
		buttonType.goBalloon_locked.SetActive(false);
		buttonType.goBalloon_unlocked.SetActive(false);
		buttonType.goPlayByAds.SetActive(false);

		descriptionText.text = string.Empty;

		if(bIhaveChar)
		{
			buttonType.goSelect.SetActive(true);
		}
		else
		{
			// An unowned balloon-only character cannot be bought. It shows a locked or unlocked
			// balloon button, depending on whether the generator is ready to spawn one for its
			// theme.
			if(uiChar.GetCurrentCharacter().IsBalloonOnly)
			{
				// 풍선으로만 획득.
				if( CharacterGenerator.Instance.IsreadyToSpawnBalloonOnlyCharacter( myTheme ) )
				{
					buttonType.goBalloon_unlocked.SetActive(true);
					descriptionText.text = LeanLocalization.GetTranslationText("GetCharacterFromBalloon");
				}
				else
				{
					buttonType.goBalloon_locked.SetActive(true);
					descriptionText.text = LeanLocalization.GetTranslationText("GetCharacterFromBalloon") ;
				}
			}
			else
			{
				eConditionalItemType themeType = (eConditionalItemType)LevelManager.Instance.GetCrainThemeByTheme(myTheme);
				eCharacterAcquireCondition condition = uiChar.GetCurrentCharacter().CharacterAcquireCondition;
				int req_count = uiChar.GetCurrentCharacter().AcquireCount;

				// Every counter case shows "label (current/required)" and then calls
				// CheckCharacterUnlock. That call may grant the character right away while this
				// method is still running.
				switch(condition)
				{
				case eCharacterAcquireCondition.Condition_Crain:
					// The buy button appears only when the player's coins reach the crain price.
					// Otherwise the text shows coins held against the price, such as "(40/100)".
					if( coins >= crainCoins)
					{
						buttonType.goBuy.SetActive(true);
					}
					else
					{
						string needCoin = LeanLocalization.GetTranslationText( "NeedCoin" );
						int neededCoin = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);
						descriptionText.text = needCoin + " (" + DataManager.Instance.Coin.ToString() + "/" + neededCoin.ToString() + ")";

						buttonType.goNoMoney.SetActive(true);
					}
					break;
				case eCharacterAcquireCondition.Condition_ContinueGame:
						string UseSecondChance= LeanLocalization.GetTranslationText( "UseSecondChance" );
						descriptionText.text = UseSecondChance  +" (" + DataManager.Instance.ConditionContinueGameNum + "/" + req_count + ")";


					// The second-chance requirement is shown in the description, but no button is
					// switched on for it.
					CheckCharacterUnlock(req_count, DataManager.Instance.ConditionContinueGameNum);
					break;
				case eCharacterAcquireCondition.Condition_GoldenEagle:
					descriptionText.text = "Condition_GoldenEagle (" + DataManager.Instance.ConditionGoldenEagleNum + "/" + req_count + ")";
					CheckCharacterUnlock(req_count, DataManager.Instance.ConditionGoldenEagleNum);
					break;
				case eCharacterAcquireCondition.Condition_JumpPerfectly:
					string JumpPefectlyLocalize = LeanLocalization.GetTranslationText( "JumpPerfectly" );
					descriptionText.text = JumpPefectlyLocalize + " (" + DataManager.Instance.ConditionJumpPerfectlyNum + "/" + req_count + ")";
					CheckCharacterUnlock(req_count, DataManager.Instance.ConditionJumpPerfectlyNum);
					break;
				case eCharacterAcquireCondition.Condition_PlayGame:
					string PlayGameLocalize = LeanLocalization.GetTranslationText( "PlayGames" );
					descriptionText.text = PlayGameLocalize + " (" + DataManager.Instance.ConditionGamePlayNum + "/" + req_count + ")";
					CheckCharacterUnlock(req_count, DataManager.Instance.ConditionGamePlayNum);
					break;
				case eCharacterAcquireCondition.Condition_ReachScore:
					string TopScoreLocalize = LeanLocalization.GetTranslationText( "TopScore" );

					// This score is the high score for the character's own theme, not the total.
					int nowTopScore = DataManager.Instance.MyHighScoreByTheme(myTheme);
					descriptionText.text = TopScoreLocalize + " (" + nowTopScore + "/" + req_count + ")";
					CheckCharacterUnlock(req_count, nowTopScore);

					break;
				case eCharacterAcquireCondition.Condition_ReachTotalScore:
					descriptionText.text = "Condition_ReachTotalScore (" + DataManager.Instance.MyTotalHighScore + "/" + req_count + ")";
					CheckCharacterUnlock(req_count, DataManager.Instance.MyTotalHighScore);

					break;
				}
			}
		}
	}

	/// <summary>
	/// With need 10 and current 10 the check passes, and the character is added and saved. The
	/// recursive Update_ButtonType then takes the owned branch, which shows Select and does not
	/// return here, so the recursion ends.
	/// </summary>
	void CheckCharacterUnlock(int need_amount, int current_amount)
	{
		if( current_amount >= need_amount)
		{
			// The ownership check stops the same character from being added twice.
			if( !DataManager.Instance.DoIHaveThisCharacter( uiChar.GetCurrentCharacter().ID ) )
			{
				DataManager.Instance.AddCharacterAndSave( uiChar.GetCurrentCharacter().ID );
				Update_ButtonType();

			}
		}

	}

	public void UpdateUI()
	{
		Set_CharacterName(uiChar.GetCurrentCharacter().LocalizationName());
		Set_MapName(uiChar.GetCurrentCharacter().Theme );
		Set_Coin(DataManager.Instance.Coin );
		// Shows the number of owned characters out of all characters, for example "3/20".
		Set_CharacterCount( DataManager.Instance.GetAmountOfMyCharacters(), CharacterGenerator.Instance.AllCharacters.Length );
		// Buttons are updated last because the unlock they can trigger depends on the current
		// data.
		Update_ButtonType();
	}

	public void onClick_PrevState()
	{
		UI_Manager.Instance.Set_State(UI_State.Play);
		LevelManager.Instance.SetWorldRenderByCurrentTheme();
	}

	void Update()
	{
		// Back key returns to play and resets world rendering, as onClick_PrevState does.
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			UI_Manager.Instance.Set_State(UI_State.Play);
			LevelManager.Instance.SetWorldRenderByCurrentTheme();
		}
	}
}
