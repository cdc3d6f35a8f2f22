/*
 * Drives the end-of-run screen: when enabled it caches layout anchors, saves player data, may show
 * an interstitial ad, and then lays out up to three randomly chosen reward buttons. Layout always
 * goes through CheckEnableResultType, reached directly, from the interstitial callback, after a
 * declined continue, or when the coin reward effect ends. A separate continue path shows a
 * five-second countdown popup that Update runs down, and the player can watch a rewarded video to
 * continue, with the outcome written to GameManager.gameContinueState. Rewarded-video payouts are
 * settled in CheckRewardedAdsCompleted only once both the closed and rewarded flags are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Lean.Localization;

public class Comp_Result : MonoBehaviour {

    public GameObject goContinue;
    public GameObject goResult;
    public GameObject goFreeGift;
    public GameObject goAdsReward;

    public GameObject goResultPopup;
    public GameObject goResultBottomUI;

    //ResultBottom UI
    public GameObject goGameCenterOn;
    public GameObject goGameCenterOff;
    public GameObject goRedBalloonIcon;
    public GameObject goYellowBalloonIcon;



    public Text tTopRecord;
    public Text tCurrentRecord;


    public GameObject goFirstPos;
    public GameObject goSecondPos;
    public GameObject goMiddlePos;
    public GameObject goThirdPos;

    /// <summary>
    /// Cached in OnEnable from the position GameObjects; CheckEnableResultType copies their
    /// anchoredPosition onto the chosen buttons, so the cache has to be filled before any layout
    /// runs.
    /// </summary>
    RectTransform FirstPos;
    RectTransform SecondPos;
    RectTransform MiddlePos;
    RectTransform ThirdPos;


    /// <summary>
    /// The values double as indexes into TypeOfResult; CheckEnableResultType only ever offers
    /// CRAIN_GAME, FREE_COIN and BALLOON_ITEM.
    /// </summary>
    public enum ResultType
    {
        CRAIN_GAME = 0,
        FREE_COIN = 1,
        WATCH_AD = 2,
        BALLOON_ITEM = 3,
        REVIEW = 4,

    }

    public Text _text_watch_video;
    public Text _num_for_key;


    public GameObject goWatchVideo;
    public GameObject goFreeCoin;
    /// <summary>
    /// Slot order must match the ResultType values, CRAIN_GAME at 0 through REVIEW at 4, and every
    /// slot must be assigned because CheckEnableResultType deactivates each one.
    /// </summary>
    public GameObject[] TypeOfResult = new GameObject[5];
    /// <summary>
    /// Selects the payout in CheckRewardedAdsCompleted: "Coin" grants coins, "ContinueGame" marks
    /// the continue finished, and any other value, including empty, pays nothing.
    /// </summary>
    private string _str_reward_type = string.Empty;

    private ResultType _type;

    public Text _coin_acquired;
    public GameObject _coin_effect;
    public AudioClip _sound_for_coin_reward;

    public Text continue_CountdownText;
    public Text result_ScoreText;
    public Text freegift_nowCoinText;

    private bool _b_check_watched_video;
    private bool _b_watched_video;
    private bool _b_start_watching_video_for_continue;
    private bool _b_watched_video_for_continue;
    private bool _b_watched_video_for_coin;
    private int _coin_reward;

    private bool _b_get_ads_reward;
    /// <summary>
    /// Seconds left on the continue countdown, reduced in Update from COUNT_DOWN_SECOND while
    /// _b_start_timer is true.
    /// </summary>
    private float _current_leftTime;
    private bool _b_start_timer;
    private const int COUNT_DOWN_SECOND = 5;
    public Image continue_CountdownImage;

    /// <summary>
    /// Both event flags must be true before CheckRewardedAdsCompleted pays out;
    /// _b_ads_reward_completed then blocks any further payout until InitAdsVariable clears it.
    /// </summary>
    private bool _b_ads_closed_event;
    private bool _b_ads_rewarded_event;

    private bool _b_ads_reward_completed;

    /// <summary>
    /// Clears every ad and video flag: the four that InitAdsVariable resets plus the watched-video
    /// flags.
    /// </summary>
    void Start () {
        _b_watched_video = false;
        _b_start_watching_video_for_continue = false;
        _b_watched_video_for_continue = false;
        _b_watched_video_for_coin = false;
        _b_check_watched_video = false;
        _b_ads_closed_event = false;
        _b_ads_rewarded_event = false;
        _b_ads_reward_completed = false;
        _str_reward_type = string.Empty;
    }
	/// <summary>
	/// Resets the reward handshake so a later pair of closed and rewarded events can pay out again;
	/// without it the completed guard stops every further reward.
	/// </summary>
	void InitAdsVariable()
    {
        _b_ads_closed_event = false;
        _b_ads_rewarded_event = false;
        _b_ads_reward_completed = false;
        _str_reward_type = string.Empty;
    }

    /// <summary>
    /// In stage mode the current distance is shown against the stage end, truncated to an int: a
    /// score of 120 with an end position of 300.7 reads "120m/300m". Otherwise only the current
    /// distance is shown.
    /// </summary>
    void SetScore()
    {
        tTopRecord.text = GameManager.Instance.MyScoreHigh.ToString() + "m";
        SteppingStoneManager ssManager = LevelManager.Instance.GetSteppingStoneManager();
        int stageGoalDist = (int)ssManager.GetStageEndPos();
        if (DataManager.Instance.IsStageMode())
            tCurrentRecord.text = GameManager.Instance.MyScoreCurrent.ToString() + "m" + "/" + stageGoalDist.ToString() + "m";
        else
            tCurrentRecord.text = GameManager.Instance.MyScoreCurrent.ToString() + "m";
    }

    /// <summary>
    /// Settles a rewarded video once both its closed and rewarded flags are set. For coins the
    /// larger of the fixed video reward and coins collected times the bonus factor is paid: 12
    /// coins with a factor of 3 give 36, so a fixed reward of 50 wins.
    /// </summary>
    void CheckRewardedAdsCompleted()
    {
        if (_b_ads_reward_completed)
            return;

        if (_b_ads_closed_event && _b_ads_rewarded_event)
        {
            _b_ads_rewarded_event = false;
            _b_ads_closed_event = false;

            // Marked complete before paying out, so any later call returns early at the guard
            // above.
            _b_ads_reward_completed = true;
            if (_str_reward_type == "Coin")
            {

                int bonusReward = GameManager.Instance.Jumper.TotalCoinCollectedInGame * GameDynamics.Instance.CoinBonusValueForVideoReward;
                if (GameDynamics.Instance.CoinRewardForWatchingVideo < bonusReward)
                {
                    _coin_reward = bonusReward;
                }
                else
                {
                    _coin_reward = GameDynamics.Instance.CoinRewardForWatchingVideo;
                }

                StartRewardEffect();

            }
            else if (_str_reward_type == "ContinueGame")
            {
                // Sets the same state and analytics event as a finished ad in HandleShowResult.
                GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_FINISHED;
                UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CONTINUE_COMPLATED.ToString());
            }

            Debug.Log("unity-script: I got RewardedVideoAdRewardedEvent reward name = " + _str_reward_type);

        }
    }

    /// <summary>
    /// The RectTransforms are cached first because UpdateUI can reach CheckEnableResultType, which
    /// reads them; player data is saved before any interstitial is requested.
    /// </summary>
    void OnEnable()
    {

        FirstPos = goFirstPos.GetComponent<RectTransform>();
        SecondPos = goSecondPos.GetComponent<RectTransform>();
        MiddlePos = goMiddlePos.GetComponent<RectTransform>();
        ThirdPos = goThirdPos.GetComponent<RectTransform>();

        UpdateUI();

        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.E_GAME_RESULT.ToString());

        // The leaderboard button shows its enabled form only while the device is online.
        if (Util.IsInternetOnline)
        {
            goGameCenterOn.SetActive(true);
            goGameCenterOff.SetActive(false);
        }
        else
        {
            goGameCenterOn.SetActive(false);
            goGameCenterOff.SetActive(true);
        }

        DataManager.Instance.SavePlayerData();

        CheckInterstitial();

    }
    /// <summary>
    /// An interstitial is shown only when it is due and the device is online. The reward choices
    /// are laid out here when none is shown, or once it has ended.
    /// </summary>
    void CheckInterstitial()
    {
        bool show_interstitial = GameManager.Instance.NeedToShowInterstitial();

        if (Util.IsInternetOnline && show_interstitial)
        {
            if (Advertisement.IsReady("Interstitial"))
            {
                Debug.Log("CheckInterstitial");
                ShowOptions options = new ShowOptions();
                options.resultCallback = HandleShowInterStitialResult;
                Advertisement.Show("Interstitial", options);
            }
            else
            {
                CheckEnableResultType(false);
            }
        }
        else
        {
            CheckEnableResultType(false);
        }
    }

    /// <summary>
    /// Every outcome, failure included, restarts GameManager's interstitial timer, and the reward
    /// choices are laid out afterwards, so the result screen fills in whether or not the ad played.
    /// </summary>
    void HandleShowInterStitialResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("HandleShowInterStitialResult ad was successfully shown.");

                GameManager.Instance.startInterstitialTimer();
                break;
            case ShowResult.Skipped:
                GameManager.Instance.startInterstitialTimer();
                Debug.Log("HandleShowInterStitialResult ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                GameManager.Instance.startInterstitialTimer();
                Debug.LogError("HandleShowInterStitialResult ad failed to be shown.");
                break;
        }

        CheckEnableResultType(false);
    }

    void OnDisable()
    {

    }
    /// <summary>
    /// Requests the interstitial only while the UI state is Result; in any other state it does
    /// nothing.
    /// </summary>
    public void UpdateUI()
    {
        if ( UI_Manager.Instance.GetState() == UI_State.Result )
        {
            CheckInterstitial();
        }
    }
    /// <summary>
    /// Swaps the result panel for the continue panel, marks the continue READY and starts the
    /// countdown that Update runs; random balloon items stay paused while the choice is open, and
    /// the score texts are refreshed here.
    /// </summary>
    public void ShowContinuePopup( )
    {
        goResult.SetActive(false);
        GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_READY;
        goContinue.SetActive(true);

        _b_start_timer = true;
        _current_leftTime = COUNT_DOWN_SECOND;
        RandomBalloonManager.Instance.PauseBalloonItem();
        SetScore();
    }


    /// <summary>
    /// Unlike UpdateUI, outside the Result state it still lays the reward choices out, just without
    /// an interstitial.
    /// </summary>
    void ShowResultPopup( )
    {
        if (UI_Manager.Instance.GetState() == UI_State.Result)
        {
            CheckInterstitial();
            
        }
        else
        {

            CheckEnableResultType(false);   
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so rand is a whole number from 1
    /// to 99 and the result is true for 51 to 99, 49 of the 99 values.
    /// </summary>
    bool SimpleRandomTrueOrFalse()
    {
        float rand = Random.Range(1, 100);

        if ( rand > 50.0f )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides every choice, then builds the list in enum order: CRAIN_GAME on a coin flip when the
    /// player can pay for the sky theme, FREE_COIN when DataManager allows it, and BALLOON_ITEM
    /// from one of two branches picked by a second coin flip. Positions follow the list length: one
    /// entry is centred, two or three take the first, second and third slots, and an empty list
    /// shows nothing.
    /// </summary>
    void CheckEnableResultType(bool need_result_anim = false)
    {

        foreach (GameObject item in TypeOfResult)
        {
            item.SetActive(false);

        }

        List<int> result_types = new List<int>();

        if (SimpleRandomTrueOrFalse() && DataManager.Instance.Coin >= GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky))
        {   result_types.Add((int)ResultType.CRAIN_GAME);    

        }

        if (DataManager.Instance.IsEnableGetFreeCoin())
        {
            result_types.Add((int)ResultType.FREE_COIN);
        }


        // Both balloon icons start hidden so that at most one, matching the branch taken below, is
        // shown.
        goRedBalloonIcon.SetActive(false);
        goYellowBalloonIcon.SetActive(false);

        if (SimpleRandomTrueOrFalse())
        {
            // Key branch, offered only while keys remain uncollected. Below the required play
            // count the red icon shows the plays left, e.g. 10 required and 7 played gives "3 "
            // followed by the localized text; once the count is reached the yellow icon shows the
            // pick-up text instead.
            if (DataManager.Instance.CollectedKeyPieceCount < RandomBalloonManager.Instance.TotalKeyCount)
            {
                int play_count = DataManager.Instance.PlayCountForRandomItemKeyPiece;
                int req_count = RandomBalloonManager.Instance.GetNumPlayToSpawnItem(eRandomItemType.RIT_KeyPiece);


                result_types.Add((int)ResultType.BALLOON_ITEM);
                if (DataManager.Instance.PlayCountForRandomItemKeyPiece < RandomBalloonManager.Instance.GetNumPlayToSpawnItem(eRandomItemType.RIT_KeyPiece))
                {
                    _num_for_key.text = (req_count - play_count).ToString() + " " + LeanLocalization.GetTranslationText("GamePlayForKey");
                    goRedBalloonIcon.SetActive(true);
                }
                else
                {
                    _num_for_key.text = " " + LeanLocalization.GetTranslationText("GetKeyFromBalloon");
                    goYellowBalloonIcon.SetActive(true);
                }
            }
        }
        else
        {
            // Character branch, offered only when the current theme's character is unlocked, all
            // its UFO-only characters are owned and not all balloon-only ones are; text and icon
            // follow the same play-count rule as the key branch.
            eTheme currnetThemeType = LevelManager.Instance.GetCurrentThemeType();
            if (RandomBalloonManager.Instance.IsThemeCharacterUnlocked(currnetThemeType)
                && CharacterGenerator.Instance.DoIHaveAllUfoOnlyCharacter(currnetThemeType)
                && !CharacterGenerator.Instance.DoIHaveAllBalloonOnlyCharacter(currnetThemeType))
            {
                int req_count = RandomBalloonManager.Instance.GetNumPlayToSpawnItem(eRandomItemType.RIT_Character);
                int play_count = DataManager.Instance.PlayCountForRandomItemCharacter;

                result_types.Add((int)ResultType.BALLOON_ITEM);
                if (DataManager.Instance.PlayCountForRandomItemCharacter < RandomBalloonManager.Instance.GetNumPlayToSpawnItem(eRandomItemType.RIT_Character))
                {
                    _num_for_key.text = (req_count - play_count).ToString() + " " + LeanLocalization.GetTranslationText("GamePlayForCharacter");
                    goRedBalloonIcon.SetActive(true);
                }
                else
                {
                    _num_for_key.text = " " + LeanLocalization.GetTranslationText("GetCharacterFromBalloon");
                    goYellowBalloonIcon.SetActive(true);
                }
            }
        }


        // A single choice is centred on MiddlePos rather than taking the first slot.
        if (result_types.Count == 1)
        {
            TypeOfResult[result_types[0]].SetActive(true);
            TypeOfResult[result_types[0]].GetComponent<RectTransform>().anchoredPosition = MiddlePos.anchoredPosition;
        }
        else
        {

            for(int index = 0; index< result_types.Count; index ++)
            {
                TypeOfResult[result_types[index]].SetActive(true);
                if ( index == 0)
                {
                    TypeOfResult[result_types[index]].GetComponent<RectTransform>().anchoredPosition = FirstPos.anchoredPosition;
                }
                else if ( index == 1 )
                {
                    TypeOfResult[result_types[index]].GetComponent<RectTransform>().anchoredPosition = SecondPos.anchoredPosition;
                }
                else if( index == 2 )
                {
                    TypeOfResult[result_types[index]].GetComponent<RectTransform>().anchoredPosition = ThirdPos.anchoredPosition;
                }

                // Each of the three sources adds at most one entry, so the list never exceeds
                // three and this only caps the slots at FirstPos, SecondPos and ThirdPos.
                if (index == 2)

                    break;

            }
        }


        if (need_result_anim)
        {
            StartCoroutine(ResultPageAnimation( 1.0f ));
        }
           

        

     
    }

    /// <summary>
    /// Shows the score and the result popup at once, then after waitTime seconds reveals the bottom
    /// buttons unless b_need_bottom_button is false.
    /// </summary>
    IEnumerator ResultPageAnimation( float waitTime , bool b_need_bottom_button =true)
    {
        result_ScoreText.text = GameManager.Instance.MyScoreCurrent.ToString();
        goResult.SetActive(true);
        goResultPopup.SetActive(true);
        yield return new WaitForSeconds(waitTime);
        if (b_need_bottom_button)
        {
            goResultBottomUI.SetActive(true);
        }

    }
    /// <summary>
    /// Reloads the "jump" level and returns the game state to GS_UI; this component's object is
    /// destroyed last. Escape in Update also lands here.
    /// </summary>
    public void onClick_Replay()
    {

        LevelManager.Instance.LoadLevel("jump", false);
        GameManager.Instance.gameState = eGameState.GS_UI;
        Destroy(gameObject);
    }

    public void onClick_Shared()
    {
        Debug.Log("onClick Shared");

        ApplicationSetup.Instance.MySocialManager.ShareLink();
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_SHARING.ToString());
    }

    public void onClick_Setting()
    {
        UI_Manager.Instance.Set_State(UI_State.Setting);
    }

    /// <summary>
    /// Switches the game state to GS_FreeCoin and asks LevelManager's additive-scene loader for the
    /// "freecoin" scene; this screen is not closed here.
    /// </summary>
    public void onClick_FreeCoin()
    {
        Debug.Log( "onClick FreeCoin" );
        GameManager.Instance.gameState = eGameState.GS_FreeCoin;
        LevelManager.Instance.LoadAddictiveScene("freecoin", false);
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_FREE_COIN.ToString());
    }

    /// <summary>
    /// Declining ends the continue path: the state becomes CANCELED, the UI state is cleared to
    /// None and the reward choices are laid out.
    /// </summary>
    public void onClick_SkipWatchVideoForContinue() {
        goContinue.SetActive(false);
        GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_CANCELED;
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CONTINUE_ADS_CANCEL.ToString());
        UI_Manager.Instance.Set_State( UI_State.None );
        CheckEnableResultType(false);
    }

    /// <summary>
    /// The flag and the STARTED state are set even when the ad is not ready; the outcome arrives
    /// later through HandleShowResult, at once as a failed ad when none is ready. The timer is
    /// stopped so the countdown cannot mark TIMEOVER while the ad plays.
    /// </summary>
    public void onClick_WatchVideoForContinue()
    {
        _b_start_watching_video_for_continue = true;
        bool ad_ready = Advertisement.IsReady("ContinueStageGame");
  
        if (ad_ready)
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("ContinueStageGame", options);
        }

        _b_start_timer = false;
        goContinue.SetActive(false);
        GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_STARTED;
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.ADS_CONTINUE_GAME.ToString());

        if (!ad_ready)
        {
            HandleShowResult(ShowResult.Failed);
        }

    }

    /// <summary>
    /// Only a finished ad marks the continue FINISHED; a skip or a failure both mark it CANCELED,
    /// log the cancel event and clear the UI state to None, as declining does, but without laying
    /// out the reward choices.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_FINISHED;
                UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CONTINUE_COMPLATED.ToString());
                break;
            case ShowResult.Skipped:
                GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_CANCELED;
                UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CONTINUE_ADS_CANCEL.ToString());
                UI_Manager.Instance.Set_State( UI_State.None );
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_CANCELED;
                UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CONTINUE_ADS_CANCEL.ToString());
                UI_Manager.Instance.Set_State( UI_State.None );
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Only resets _b_get_ads_reward and _b_start_watching_video_for_continue and records the
    /// button press in analytics.
    /// </summary>
    public void onClick_WatchVideoCoin()
    {

        Debug.Log("onClick_WatchVideoCoin");

        _b_get_ads_reward = false;

        _b_start_watching_video_for_continue = false;
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_FREE_COIN_BY_VIDEO.ToString());
    }

 
    /// <summary>
    /// Pays and saves the coins first, then shows the reward panel with the result popup and bottom
    /// bar hidden. The label is written before _coin_reward is zeroed, so it shows the amount paid.
    /// EndRewardEffect is invoked by name after two seconds, so renaming that method breaks the
    /// return to the choices.
    /// </summary>
    void StartRewardEffect()
    {

        DataManager.Instance.AddCoinAndSave(_coin_reward, false);
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.ADS_GET_COIN.ToString());
        goResult.SetActive(true);
        goResultPopup.SetActive(false);
        goResultBottomUI.SetActive(false);
        goAdsReward.SetActive(true);
        _coin_acquired.text = _coin_reward.ToString();
        _coin_effect.SetActive( true );
        SoundManager.Instance.PlaySFX(_sound_for_coin_reward);
        _coin_reward = 0;
        Invoke( "EndRewardEffect", 2.0f);
    }

    /// <summary>
    /// Closes the reward panel and coin effect and lays the reward choices out again.
    /// </summary>
    void EndRewardEffect()
    {
        goAdsReward.SetActive(false);
        _coin_effect.SetActive(false);
        CheckEnableResultType(false);
    }

    /// <summary>
    /// Switches to GS_CrainGame and asks LevelManager's additive-scene loader for the "crain"
    /// scene.
    /// </summary>
    public void onClick_CrainGame()
    {
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_CRAINGAME.ToString());

        GameManager.Instance.gameState = eGameState.GS_CrainGame;
        LevelManager.Instance.LoadAddictiveScene("crain", true);
    }

    void Update()
    {
        if ( Input.GetKeyUp( KeyCode.Escape ))
        {
            onClick_Replay();
        }

        if (_b_start_timer)
        {
            // The label shows whole seconds rounded down while the ring fills as time runs out:
            // with 3.4 seconds left it reads "3" and fillAmount is 1 - 3.4 / 5 = 0.32.
            _current_leftTime -= Time.deltaTime;
            if( _current_leftTime > 0.0f )
            {
                continue_CountdownText.text = Mathf.FloorToInt( _current_leftTime % 60 ).ToString();
                continue_CountdownImage.fillAmount = 1.0f - _current_leftTime / COUNT_DOWN_SECOND;
            }
            else
            {
                // When time runs out the popup closes and the continue is marked TIMEOVER;
                // clearing the timer flag stops further ticks, so this runs once per countdown.
                goContinue.SetActive( false );
                _b_start_timer = false;

                GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_TIMEOVER;
            }

    
        }

    }

}
