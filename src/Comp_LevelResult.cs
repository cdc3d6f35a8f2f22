/*
 * Shows the level result screen once a stage ends. Start hides Next and Replay, picks the UFO or
 * the watch-ads button from the coin count, and then runs SetBalloons. SetBalloons reads the
 * current level's state bit flags from DataManager (plus combo and timer success from GameManager)
 * and sets the balloons, title and buttons for each stage type. Coin bonuses count up in
 * goCoinBonusText and are saved through DataManager. A finished ad starts RewardCoin, and Replay
 * and PlayNextStage both hand control back to UI_Manager's Result state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;

/// <summary>
/// SetBalloons reaches goBalloons' children by index 0 to 3, so that object needs at least four
/// children.
/// </summary>
public class Comp_LevelResult : MonoBehaviour {				// 미션 클리어 후 LevelClear UI 컴포넌트
	public GameObject goBalloons;							// 풍선 배열
	public GameObject goTitleText;							// 타이틀 Text
	public GameObject goTimeOver;							// 타이머 모드 Time out 표시
	public GameObject goTimer;								// 타이머 모드 시간 표시
	public GameObject goReplyBtn;							// Replay Button
	public GameObject goNextBtn;							// Next Button
	public GameObject goKeyIcon;							// 열쇠모드 Key 표시
	public GameObject goCoinBonus;							// Coin Reward 배경
	public GameObject goWatchAds;							// Watch Ads 버튼
	public GameObject goUFO;								// UFO

	/// <summary>
	/// Separate from the Text on goCoinBonus itself: that one holds the label, and this one shows
	/// the running count.
	/// </summary>
	public Text goCoinBonusText;							// Coin Reward값, 코인 획득 연출 중 카운팅한다.

	// Use this for initialization
	void Start () {
		goNextBtn.SetActive (false);						// 기본 Next 버튼 비활성화
		goReplyBtn.SetActive (false);						// 기본 Replay 버튼 비할성화

		// This runs before the result coroutine starts, so the UFO or ad button is already decided
		// on the first frame.
		CheckRewardCoinButton ();							// WatchAds 버튼 활성화 여부 / UFO 활성화 여부

		StartCoroutine (SetBalloons ());					// 풍선 애니메이션
	}

	void CheckRewardCoinButton() {
		// The 100 threshold works like this: 99 coins hides the UFO and may offer an ad, while 100
		// shows the UFO and hides the ad button.
		if (DataManager.Instance.Coin < 100) {				// 유저의 코인이 100개 미만
			goUFO.SetActive (false);						// UFO 비활성화

			// If the ad placement is not ready, goWatchAds is not touched and keeps whatever
			// active state it already had.
			if (Advertisement.IsReady ("GetCoinLevelMode")) {		// 광고가 준비되어있지 않을 수 있으므로
				// The integer Random.Range excludes its upper bound, so this gives 0 to 99; values
				// 51 to 99 pass the test, which is 49 of the 100.
				int percent = Random.Range(0, 100);		// 0~100 사이의 값 랜덤 (비율을 나타내기 위함)


				if (percent > 50) {						// 50% 확률로 광고 보기 버튼 활성화
					goWatchAds.SetActive (true);		
				} else {								// 광고 보기 버튼 비활성화
					goWatchAds.SetActive (false);
				}
			}
		} else {										// 코인이 100개 이상
			goUFO.SetActive (true);						// UFO 활성화
			goWatchAds.SetActive (false);				// 광고 보기 버튼 비활성화
		}
	}

	void OnEnable() {

	}

	void OnDisable() {

	}

    /// <summary>
    /// Waits one second, shows the bonus panel with the given label, and adds the 50 coins at once.
    /// Only then does it count the display from 1 to 50, one step every 0.03 seconds, which takes
    /// about 1.5 seconds. It never checks or sets SLS_GetBonus.
    /// </summary>
    private IEnumerator RewardCoin(string reward_text)
    { 
        yield return new WaitForSeconds(1.0f);

        goCoinBonus.SetActive(true);
		Text bonus_text = goCoinBonus.GetComponent<Text>();
        bonus_text.text = reward_text;

        int repeat_times = 0;
        int reward = 50;


		//코인을 50개 획득한다
        DataManager.Instance.AddCoinAndSave(reward, false);


		//코인 획득 연출
        while (repeat_times < reward)
        {
			// Every sound call is guarded, so if no sound manager exists the count runs silently.
			if (CommonSoundManager.Instance) {
				CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Coin, false);
			}

            yield return new WaitForSeconds(0.03f);

            repeat_times++;
			goCoinBonusText.text = repeat_times.ToString ();
        }
    }

	public void ClickAdsCoin() {
		goWatchAds.SetActive (false);								// 광고 보기 버튼 비활성화
		// The ad SDK reports the outcome through HandleShowResult.
		var options = new ShowOptions { resultCallback = HandleShowResult };
		Advertisement.Show ("GetCoinLevelMode", options);			// 광고 재생
	}

	void HandleShowResult (ShowResult result)
	{
		// Only Finished grants coins; Skipped and Failed just log.
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");

			StartCoroutine (RewardCoin ("Ads Reward coin"));	// 코인 획득
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// The character and key branches test the current level's stage type, but the timer branch
	/// reads the type of stage info 0. Any other type falls through to the combo-based branch.
	/// </summary>
	IEnumerator SetBalloons() {			// 스테이지 결과에 따른 연출
		// If goBalloons is not assigned, nothing here runs, so Next and Replay stay hidden.
		if(goBalloons) {				// 풍선들이 있는 경우만
		// char 모드		
		if (LevelManager.Instance.GetStageInfo (DataManager.Instance.GetStageLevel ()).stage_type == StageType.ST_BALLOON_CHAR) {										// char모드
			// Character mode shows only the fourth balloon.
			goBalloons.transform.GetChild (0).gameObject.SetActive (false);			// 3개 풍선 비활성화, 4번째 풍선만 활성화
			goBalloons.transform.GetChild (1).gameObject.SetActive (false);
			goBalloons.transform.GetChild (2).gameObject.SetActive (false);
			goBalloons.transform.GetChild (3).gameObject.SetActive (true);
				
			yield return new WaitForSeconds (1.0f);

			// 성공일때
			if((DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_Completed_Character) != 0
				|| (DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_Completed_Key) != 0) {
				if (CommonSoundManager.Instance) {
					CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo5, false);
				}

				// On success the fourth balloon's image colour is set to white.
				goBalloons.transform.GetChild (3).GetComponent<Image>().color = Color.white;
				goTitleText.gameObject.GetComponent<Text> ().text = "Completed";
				goTitleText.SetActive (true);

                // RewardCoin runs as its own coroutine, so Next and Replay are enabled without
                // waiting for the count.
                StartCoroutine(RewardCoin("Bonus Coin"));     // 50 코인 획득
            } else {		// 실패
				goTitleText.gameObject.GetComponent<Text> ().text = "Failed";
				goTitleText.SetActive (true);
			}

			goNextBtn.SetActive(true);			// Next 버튼 활성화
			goReplyBtn.SetActive(true);			// Replay 버튼 활성화
		}
		// key 모드
		else if(LevelManager.Instance.GetStageInfo(DataManager.Instance.GetStageLevel()).stage_type == StageType.ST_BALLOON_KEY)	{					// key모드
			goBalloons.transform.GetChild (0).gameObject.SetActive (false);										// 4개 풍선 전체 비활성화
			goBalloons.transform.GetChild (1).gameObject.SetActive (false);
			goBalloons.transform.GetChild (2).gameObject.SetActive (false);
			goBalloons.transform.GetChild (3).gameObject.SetActive (false);

			// Key mode hides all four balloons and shows the key icon instead.
			goKeyIcon.SetActive (true);
				
			yield return new WaitForSeconds (1.0f);

			// Unlike character mode, only the key flag counts as success here.
			if((DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_Completed_Key) != 0) {
				if (CommonSoundManager.Instance) {
					CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo5, false);
				}

				goTitleText.gameObject.GetComponent<Text> ().text = "Completed";
				goTitleText.SetActive (true);
            } else {
				goTitleText.gameObject.GetComponent<Text> ().text = "Failed";
				goTitleText.SetActive (true);
			}

			goNextBtn.SetActive(true);
			goReplyBtn.SetActive(true);
		}
		// time attack 모드
		else if(LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_TIMER)	{					// time모드
			// Only the first three balloons are hidden; the fourth keeps its current state.
			goBalloons.transform.GetChild (0).gameObject.SetActive (false);
			goBalloons.transform.GetChild (1).gameObject.SetActive (false);
			goBalloons.transform.GetChild (2).gameObject.SetActive (false);

			// 성공일때
			if((DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_Completed_Timer) != 0) { //(성공이라면 128이 라벨이 들어온다)
				// Even with the timer flag set, the title depends on GameManager's success flag.
				// "Failed" can therefore still appear alongside Next and a bonus.
				if(GameManager.Instance.IsSucceedStageTimerMode) {			//(풍선을 팝한 갯수가 설정한 숫자보다 지정되면 달성)
					goTitleText.gameObject.GetComponent<Text> ().text = "Completed";
				}
				else {														//(풍선을 팝한 갯수가 설정숫자 보다 낮으면 꺠짐)
					goTitleText.gameObject.GetComponent<Text> ().text = "Failed";
				}
				goTitleText.SetActive (true);
				goTimer.SetActive (true);

				goNextBtn.SetActive(true);
				goReplyBtn.SetActive(true);

				// The bonus is given only while SLS_GetBonus is clear. The 30 coins are counted on
				// screen first and saved afterwards, and then the flag is stored so a later result
				// screen for this level skips the bonus.
				if((DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_GetBonus) == 0) { //(이미 보상을 받았는지 체크)
					yield return new WaitForSeconds (1.0f);
										
					goCoinBonus.SetActive(true);
					Text bonus_text = goCoinBonus.GetComponent<Text>();
					bonus_text.text = "Bonus Coin";

					int repeat_times = 0;
					int reward = 30;

					while (repeat_times < reward) {
						if (CommonSoundManager.Instance) {
							CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Coin, false);
						}

						yield return new WaitForSeconds(0.03f);

						repeat_times++;
						goCoinBonusText.text = repeat_times.ToString ();
					}

					DataManager.Instance.AddCoinAndSave(reward, false);
					DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_GetBonus);//(이미 보상을 받았는지 체크하기 위해 저장)
                }
			} else {		
				goTitleText.gameObject.GetComponent<Text> ().text = "Failed";
				goTitleText.SetActive (true);
				// On timer failure the Next button is hidden, and Replay is moved to the
				// horizontal centre.
				goTimeOver.SetActive(true);
				goNextBtn.SetActive(false);
				// Only x is reset to 0; y is reused so the button keeps its height.
				goReplyBtn.GetComponent<Image>().rectTransform.anchoredPosition = 
					new Vector2(0, goReplyBtn.GetComponent<Image>().rectTransform.anchoredPosition.y);
				goReplyBtn.SetActive(true);
			}
		} 
		// one player
		else {
			yield return new WaitForSeconds (1.0f);

			// The combo count decides how many balloons light up, one per combo step, up to three.
			int current_combo = GameManager.Instance.MyCurrentCombo;

			byte level_state = DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel());

			// Combos above 3 match none of the inner branches, so they light nothing and go
			// straight to "Completed".
			if (current_combo > 0) {			// 성공시
					
				// A one-combo result lights balloon 0 after half a second.
				if(current_combo == 1) {
						yield return new WaitForSeconds(0.5f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo1, false);
					}

					goBalloons.transform.GetChild(0).GetComponent<Image>().color = Color.white;
				} else if(current_combo == 2) {
						// A two-combo result lights balloons 0 and 1, half a second apart.
						yield return new WaitForSeconds(0.5f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo1, false);
					}

					goBalloons.transform.GetChild(0).GetComponent<Image>().color = Color.white;

						yield return new WaitForSeconds(0.5f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo2, false);
					}

					goBalloons.transform.GetChild(1).GetComponent<Image>().color = Color.white;
				} else if(current_combo == 3) {
					// A three-combo result uses shorter 0.3 second steps across balloons 0, 1 and
					// 2.
					yield return new WaitForSeconds(0.3f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo1, false);
					}

					goBalloons.transform.GetChild(0).GetComponent<Image>().color = Color.white;

					yield return new WaitForSeconds(0.3f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo2, false);
					}

					goBalloons.transform.GetChild(1).GetComponent<Image>().color = Color.white;

					yield return new WaitForSeconds(0.3f);
					if (CommonSoundManager.Instance) {
						CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Combo3, false);
					}

					goBalloons.transform.GetChild(2).GetComponent<Image>().color = Color.white;

					// 3개 만족
					if((DataManager.Instance.GetLevelStates(DataManager.Instance.GetStageLevel()) & (int)eStageLevelStates.SLS_GetBonus) == 0) {
												
						// The 20-coin bonus is offered only for a three-combo result. The label on
						// goCoinBonus is not set here, so it keeps its existing text.
						goCoinBonus.SetActive(true);

						int repeat_times = 0;
						int reward = 20;

						while (repeat_times < reward)
						{
							if (CommonSoundManager.Instance) {
								CommonSoundManager.Instance.PlaySound (eCommonSound.CS_Coin, false);
							}

							yield return new WaitForSeconds(0.03f);

							repeat_times++;
							goCoinBonusText.text = repeat_times.ToString ();
						}

						// The coins are saved after the count, and SLS_GetBonus is then set so the
						// bonus is not repeated.
						DataManager.Instance.AddCoinAndSave(reward, false);
						DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_GetBonus);
                    }
                }
				// The title appears half a second after the balloon sequence. Replay is enabled
				// after this if/else, for both success and failure.
				yield return new WaitForSeconds(0.5f);
				goTitleText.gameObject.GetComponent<Text> ().text = "Completed";
				goTitleText.SetActive (true);

				goNextBtn.SetActive(true);
			} else {			// 실패시
				goTitleText.gameObject.GetComponent<Text> ().text = "Failed";
				goTitleText.SetActive (true);
				goNextBtn.SetActive(false);

				// With Next hidden, Replay is centred horizontally at its existing height.
				goReplyBtn.GetComponent<Image>().rectTransform.anchoredPosition = 
					new Vector2(0, goReplyBtn.GetComponent<Image>().rectTransform.anchoredPosition.y);
			}

			goReplyBtn.SetActive(true);
		}
		}
	}

	/// <summary>
	/// The stage level is left as is, so the Result UI state continues with the same level.
	/// </summary>
	public void Replay() {
		GameManager.Instance.gameState = eGameState.GS_UI;

		if(UI_Manager.Instance) {
			UI_Manager.Instance.Set_State(UI_State.Result);
		}
	}

	public void PlayNextStage() {
		// The level advances before the state change, so whatever the Result state sets up uses
		// the next stage.
		DataManager.Instance.NextStageLevel ();			// 다음 레벨 스테이지로 변경

		GameManager.Instance.gameState = eGameState.GS_UI;

		if(UI_Manager.Instance) {
			UI_Manager.Instance.Set_State(UI_State.Result);
		}
	}

    // Update is called once per frame
    void Update () {
	
	}
}
