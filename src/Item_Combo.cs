/*
 * Combo pickup that shows one of several count models and follows the manager's show/hide event
 * while live. It records the previous combo item in its z-ordered chain so that an uncollected
 * predecessor can be detected.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_Combo : Item
{
    protected GameObject _item_prev;

    [SerializeField] public GameObject[] ComboPrefabs;

    public GameObject PreviousComboItem
    {
        get {
            return _item_prev;
        }
        set {
            _item_prev = value;
        }
    }

    private Renderer _renderer;
    protected Renderer MyRenderer
    {
        get
        {
            if ( _renderer == null )
            {
                _renderer = GetComponentInChildren<Renderer>();
            }

            return _renderer;
        }
    }

    public void ListenerShow( bool show )
    {
        MyRenderer.enabled = show;
    }
    protected override void Init()
    {
        base.Init();

        // Subscribes on each activation and unsubscribes when pooled, so pooled items stop
        // receiving visibility changes.
        ItemSpawnManager.Instance._event_show_combo_item += ListenerShow;
    }

    protected override void Reset_Back_To_Pool()
    {
        base.Reset_Back_To_Pool();

        if ( ItemSpawnManager.Instance )
        {
            ItemSpawnManager.Instance._event_show_combo_item -= ListenerShow;
        }

        _item_prev = null;
    }

    protected override void ProcessStonesBelow()
    {
        // The first stone check after creation is skipped. Later checks register this item on its
        // stone.
        if ( _is_first_instantiation == true )
        {
            _is_first_instantiation = false;
            return;
        }

        base.ProcessStonesBelow();

        _my_stone.AttachedComboItem = this;
    }

    public void KillMe()
    {
        if (CommonEffectManager.Instance )
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Balloon_Combo, transform.position);
        }

        ItemSpawnManager.Instance.RemoveItemFromList(this.gameObject);

        PoolMan.Instance.DespawnItem(this.gameObject);
    }

    /// <summary>
    /// True while the previous item in the chain is still active.
    /// </summary>
    public bool IsComboBroken
    {
        get {
            if ( _item_prev != null )
            {
                if ( _item_prev.activeSelf == true )
                {
                    return true;
                }
            }
            
            return false;
        } 
    }

    /// <summary>
    /// Shows only the model for the given count, clamped to the last one. With 5 models, a count of
    /// 7 shows index 4.
    /// </summary>
    public void UpdateComboCount( int count )
    {
        foreach( GameObject go in ComboPrefabs )
        {
            go.SetActive(false);
        }

        if(count >= ComboPrefabs.Length)
        {
            count = ComboPrefabs.Length - 1;
        }

        if( ComboPrefabs[count] != null )
        {
            ComboPrefabs[count].SetActive(true);
        }
    }
}
