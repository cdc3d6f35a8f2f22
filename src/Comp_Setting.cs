/*
 * Runs the settings panel: it toggles sound through SoundManager, steps the stored vibration level
 * within DataManager's bounds with a one-second preview of the matching pattern, and switches
 * between the settings, credit and localization sub-panels. The level and pattern are loaded in
 * Start, and because OnEnable runs before Start, the first UpdateUI shows the default level until
 * Start calls UpdateUI again. The leaderboard button reflects whether the device is online, and
 * Escape returns the UI to the Play state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Comp_Setting : MonoBehaviour {


    public GameObject goSetting;
    public GameObject goCredit;
    public GameObject goLocalization;

    public GameObject goSoundOn;
    public GameObject goSoundOff;

    public GameObject goVibrationLevelPlus;
    public GameObject goVibrationLevelMinus;
    public Text goVibrationLevelText;

    public GameObject goVibration;

    public GameObject goGameCenterOn;
    public GameObject goGameCenterOff;

    bool _onSound;

    int _vibration_level;
    /// <summary>
    /// Passed to Vibration.Vibrate; setVibrationLevel rewrites the second and third entries from
    /// the level while the first stays 0.
    /// </summary>
    long[] _vibration_pattern = new long[] { 0, 2, 50};

    void OnEnable()
    {
        _onSound = SoundManager.Instance.IsSoundOn();
        UpdateUI();

        goSetting.SetActive(true);
        goCredit.SetActive(false);
        goLocalization.SetActive(false);

        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.E_SETTING.ToString());

       goVibration.SetActive(true);

    }

    void Start()
    {

        setVibrationLevel();
        Vibration.Cancel();
        UpdateUI();
    }

    /// <summary>
    /// Higher levels lengthen the second entry and shorten the third: level 3 gives { 0, 30, 60 }
    /// and level 5 gives { 0, 50, 20 }.
    /// </summary>
    void setVibrationLevel()
    {
        _vibration_level = DataManager.Instance.GetVibrationLevel();
        _vibration_pattern[1] = _vibration_level * 10;
        _vibration_pattern[2] = (6 - _vibration_level) * 20;
    }

    public void UpdateUI()
    {
        goSoundOn.SetActive( _onSound );
        goSoundOff.SetActive( !_onSound );
        goVibrationLevelText.text = _vibration_level.ToString();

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
    }

    public void onClick_PrevSetting()
    {
        goSetting.SetActive(true);
        goCredit.SetActive(false);
        goLocalization.SetActive(false);
    }

    public void onClick_BackUI()
    {
        UI_Manager.Instance.Set_State(UI_State.Play);
    }

    public void onClick_VibrationLevelPlus()
    {
        // Drops any stop still pending from an earlier press, so the new preview runs its full
        // second before StopVibration cancels it.
        CancelInvoke("StopVibration");
       // Clamped at VIBRATION_MAX_LEVEL; the value is saved, then the pattern is rebuilt from the
       // saved level.
       if (_vibration_level + 1 > DataManager.VIBRATION_MAX_LEVEL)
        _vibration_level = DataManager.VIBRATION_MAX_LEVEL;
        else
        {
            _vibration_level++;
        }

        goVibrationLevelText.text = _vibration_level.ToString();
        DataManager.Instance.SetVibrationLevel(_vibration_level);
        setVibrationLevel();

        if (_vibration_level > 0)
        {
            Vibration.Vibrate(_vibration_pattern, 0);
            Invoke("StopVibration", 1.0f);
        }

    }

        public void onClick_VibrationLevelMinus()
    {
        CancelInvoke("StopVibration");
        if (_vibration_level - 1 < DataManager.VIBRATION_MIN_LEVEL)
            _vibration_level = DataManager.VIBRATION_MIN_LEVEL;
        else
        {
            _vibration_level--;
        }

        goVibrationLevelText.text = _vibration_level.ToString();
        DataManager.Instance.SetVibrationLevel(_vibration_level);
        setVibrationLevel();

            if (_vibration_level > 0)
        {
            Vibration.Vibrate(_vibration_pattern, 0);
            Invoke("StopVibration", 1.0f);
        }
        else
        {
            // At level 0 no preview plays and any vibration still running is cancelled at once.
            Vibration.Cancel();

        }

    }




    void StopVibration()
    {
        Vibration.Cancel();
    }

    public void onClick_SoundToggle()
    {
        _onSound = !_onSound;
        UpdateUI();
        SoundManager.Instance.SetSoundOn( _onSound );


        if (_onSound)
        {
            UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_SOUND_ON.ToString());

        }
        else
        {
            UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_SOUND_OFF.ToString());

        }
    }

    public void onClick_Credit() {

        Debug.Log( "onClick Credit" );

        goSetting.SetActive(false);
        goCredit.SetActive(true);
    }

    public void onClick_Localization()
    {


        goSetting.SetActive(false);
        goLocalization.SetActive( true );

   }

 

    public void onClick_GameCenter() {

        Debug.Log( "onClick GameCenter" );
        ApplicationSetup.Instance.MySocialManager.OpenLeaderboardsScore();
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_GAME_CENTER.ToString());

     }

    void Update () {
		if ( Input.GetKeyUp( KeyCode.Escape ))
        {
            onClick_BackUI();
        }
	}
}
