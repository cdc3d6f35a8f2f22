/*
 * Key-piece pickup. On contact it saves the key, switches to the item UI, moves itself to a fixed
 * spot for that screen, resets the random key-piece play counter and increments the collected
 * piece count. It then pauses the game for four real-time seconds, returns to the game UI and
 * destroys itself with an effect.
 */
using System.Collections;
using Lean.Localization;
using UnityEngine;
using DG.Tweening;

public class Item_Key : Item
{
    private eConditionalItemType _item_type;

    private Comp_Item _item_ui;

    // 아이템의 위치 보정 (바닥을 관통함)
    private Vector3 _effect_offset = new Vector3(0,1.0f,0);

    // 보상화면 부스터 UI 교체시
    private Vector3 _balloon_ui_position_key = new Vector3(0.62f, 2.13f, 24.64f);
    public eConditionalItemType KeyType { get{return _item_type;} set{_item_type = value;}}

    public override void ProcessPlayerCollision()
    {
        if (DataManager.Instance)
        {
            DataManager.Instance.SaveKeyItemAcquired(_item_type);
        }

        Reward_KeyPiece();
    }

    public override void PlayEffect_ItemCollection()
    {
        
    }

    public override void PlaySound_ItemCollection()
    {
        if ( CommonSoundManager.Instance)
        {
            CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Collect_Key, false);
        }
    }
    public Comp_Item ItemUI
    {
        get
        {
            if ( _item_ui == null)
            {
                _item_ui = UI_Manager.Instance.uiList.goItemUI.GetComponent<Comp_Item>();
            }

            return _item_ui;
        }
    }

    /// <summary>
    /// Maps the collected piece count to a theme by thresholds: below the Sky threshold gives Sky,
    /// below the Forest threshold gives Forest, and anything higher gives Valley.
    /// </summary>
    private eTheme GetKeyType()
    {
        if(DataManager.Instance.CollectedKeyPieceCount < LevelManager.Instance.GetKeyPieceByTheme(eCrainTheme.Theme_Sky))
        {
            return eTheme.Theme_Sky;
        }
        else if(DataManager.Instance.CollectedKeyPieceCount < LevelManager.Instance.GetKeyPieceByTheme(eCrainTheme.Theme_Forest))
        {
            return eTheme.Theme_Forest;
        }
        else
        {
            return eTheme.Theme_Valley;
        }
    }

    private string GetKeyName()
    {
        if(GetKeyType() == eTheme.Theme_Sky)
        {
            return "Sky ";
        }
        else if(GetKeyType() == eTheme.Theme_Forest)
        {
            return "Forest ";
        }
        else // Valley
        {
            return "Valley ";
        }
    }

    private void Reward_KeyPiece()
    {
        UI_Manager.Instance.Set_State(UI_State.Item);

        ItemUI.SetGotItemName(LeanLocalization.GetTranslationText("CraneUnlocked"));

        // 보상화면에서 현재 들어온 조각으로 표시하기위해 위치를 이동한다.
        ShowCurrentKeyPieceInUI();
        // 플레이 카운터 0 으로 리셋
        DataManager.Instance.PlayCountForRandomItemKeyPiece = 0;
        // 열쇠 획득 갯수를 1 증가후 저장함.
        DataManager.Instance.IncrementKeyPieceCount();

        StartCoroutine(co_FinishRewardStaging(4));
    }

    public void KillMe( float seconds )
    {
        StartCoroutine(co_KillMe(seconds));
    }

    /// <summary>
    /// Destroys the object instead of despawning it, unlike the other items, so a key does not go
    /// back to the pool.
    /// </summary>
    private IEnumerator co_KillMe( float seconds )
    {
        yield return new WaitForSeconds(seconds);

        if ( CommonEffectManager.Instance )
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Summon_Eagle,  transform.position + _effect_offset);
        }

        Destroy(this.gameObject);
    }
    /// <summary>
    /// Waits one frame first. It then uses WaitForSecondsRealtime because a time scale of zero
    /// would stall scaled waits. The time scale is restored before the UI switches back.
    /// </summary>
    private IEnumerator co_FinishRewardStaging( float delay )
    {
        yield return null;

        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(delay);
        Time.timeScale = 1;

        UI_Manager.Instance.Set_State(UI_State.Game);

        KillMe(0);
    }

    private void ShowCurrentKeyPieceInUI()
    {
        transform.position = _balloon_ui_position_key;
    }
}
