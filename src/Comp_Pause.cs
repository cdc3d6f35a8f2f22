using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Pause overlay. Resume runs a countdown on real time, because game time may be stopped while
/// paused, then switches back to the Game UI.
/// </summary>
public class Comp_Pause : MonoBehaviour {                               // 인게임 내에서의 누를 수 있는 일시정지 버튼, Cancel 버튼이 있으며 누르면 UI_Pause로 이동 (3초 숫자 카운팅 후 1초후 다시 게임 진행)
    public GameObject resumeGo;                                         // 카운팅용 Go
    public GameObject resumeTextGo;                                     // Go 객체의 Text
    public Text resumeText;                                             // 텍스트

    public int delayTime = 3;                                           // 3초 카운트
    private int _currDealy;                                             // 현재 딜레이 시간
    private bool _isPlaying = false;                                    // 코루틴이 돌아가고 있으면 true를 반환해 중복실행이 되지 않게

    void OnEnable()
    {
        // Reset on every enable, so the countdown can run again after a previous resume.
        _isPlaying = false;
        resumeGo.SetActive(true);
        resumeTextGo.SetActive(false);
        resumeText.text = delayTime.ToString();
    }

    public void onClick_Resume()    // Cancel 버튼을 눌렀을 때 호출되는 함수
    {
        // Blocks a second coroutine from a repeated click or the Escape key during the countdown.
        if (_isPlaying)
            return;

        GameManager.Instance.gameState = eGameState.GS_UI;      // 게임 상태 변경
        StartCoroutine(resumeGame());                           // 코루틴으로 일시정지 3초 카운트 후 다시 게임 재개
    }

    IEnumerator resumeGame()            // 일시정지 3초 카운트 후 다시 게임 재개
    {
        _isPlaying = true;
        _currDealy = delayTime;         // 3으로 초기화
        resumeGo.SetActive(false);      // Cancel 버튼 비활성화
        resumeTextGo.SetActive(true);   // 카운팅할 Go 활성화
        resumeText.text = _currDealy.ToString();    // 3을 Text에 반영
        // With delayTime 3 the label shows 3, 2, 1, 0, one second apart, and play resumes one second
        // after 0. If delayTime is 0 or less, only that last second is waited.
        for (int i = 0; i < delayTime; ++i)
        {
            yield return new WaitForSecondsRealtime(1);     // 1초 기다린 후
            _currDealy -= 1;                                // 현재 딜레이 행수 1씩 빼기
            resumeText.text = _currDealy.ToString();        // Text에 반영
        }
        yield return new WaitForSecondsRealtime(1);         // 카운트 후 1초 기다린 후

        // _isPlaying is not cleared here. It is reset only by OnEnable.
        UI_Manager.Instance.Set_State(UI_State.Game);       // 다시 게임 UI로 변경
        GameManager.Instance.gameState = eGameState.GS_Play;        // 게임 상태 변경
    }

    void Update () {
        // Escape is the Android back key in Unity, so it acts like the resume button.
        if (Input.GetKeyUp(KeyCode.Escape))              // 안드로이드에서 Android Back 버튼을 누르면
        {
            onClick_Resume();                       // Cancel 버튼을 누른 것과 동일하게 작동
        }
    }
}
