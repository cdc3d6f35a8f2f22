using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
	// cache
	private Transform _player;
	protected virtual Transform SpawnRoot
	{
		get
		{
			return this.transform;
		}
	}

	private ControllerJumper _jumper;

	// magnet mode toward player
	protected bool _is_magnet_mode = false;

	// magnet mode toward the player at the beginning
	protected bool _is_magnet_random_item_mode = false;

	// custom item on stone
	protected bool _is_stones_custom_item = false;
	public bool IsStonesCustomItem
	{
		get 
		{
			return _is_stones_custom_item;
		}
		set 
		{
			_is_stones_custom_item = value;
		}
	}

	// stone that is directly under the item
	protected SteppingStone _my_stone = null;

	// offset from the position of the stone base
	protected Vector3 _offset_from_stone_base = Vector3.zero;

	protected Transform Player
	{
		get
		{
			if(_player == null)
			{
				if (GameObject.FindGameObjectWithTag("Player") != null)
					_player = GameObject.FindGameObjectWithTag("Player").transform;
			}

			return _player;
		}
	}

	protected ControllerJumper Jumper
	{
		get
		{
			if(_jumper == null)
			{
				_jumper = Player.GetComponent<ControllerJumper>();
			}

			return _jumper;
		}
	}

	public Vector3 OffsetFromStoneBase
	{
		get
		{
			return _offset_from_stone_base;
		}
		set
		{
			_offset_from_stone_base = value;
		}
	}

	protected bool _is_first_instantiation = true;
	
	/// <summary>
	/// Pooled items get OnEnable once at first instantiation; that call is skipped so Init runs
	/// only when the pool re-enables the item.
	/// </summary>
	protected void OnEnable()
	{
		if(_is_first_instantiation)
		{
			_is_first_instantiation = false;
			return;
		}

		Init();
	}

	/// <summary>
	/// Disabling happens on despawn, so all per-use state is cleared here before the item returns
	/// to the pool.
	/// </summary>
	protected void OnDisable()
	{
		Reset_Back_To_Pool();
	}

	protected virtual void Init() // to be overridden
	{
		StartCoroutine(UpdateLazy_RemoveItemsBehind());
		StartCoroutine(Init_Delayed());
	}

	/// <summary>
	/// Waits one frame before probing, so the check uses the position set by the spawner after
	/// enabling.
	/// </summary>
	IEnumerator Init_Delayed()
	{
		// checking if stone exists below
		yield return null;

		// do nothing if it's magnet random item mode
		if (_is_magnet_random_item_mode)
			yield break;

		// do not run if it's a custom item
		if (!IsStonesCustomItem)
		{
			// Custom and magnet-spawned items skip the probe and never bind to a stone, so they do
			// not follow stone movement.
			if (Util.IsStoneBelow(transform.position))
			{
				ProcessStonesBelow();
			}
			else
			{
				ProcessNoStonesBelow();
			}
		}
	}

	protected virtual void Reset_Back_To_Pool() // to be overridden
	{
		_is_magnet_mode = false;
		_is_magnet_random_item_mode = false;
		_my_stone = null;

		// Stops the removal loop and any pending delayed init, so neither can act on an item
		// sitting in the pool.
		StopAllCoroutines();
	}

	// called outside to change this state
	public void SetMagnetMode(bool val)
	{
		_is_magnet_mode = val;
	}

	public void SetMagnetRandomItemMode(bool val)
	{
		_is_magnet_random_item_mode = val;
	}

	void Update()
	{
		UpdateMovement(); 
	}

	/* item positioning */
	/****************************************************************************************/

	protected virtual void UpdateMovement() // to be overriden
	{
		// item gets magnet mode from random balloon
		// go all the way up
		if(_is_magnet_random_item_mode)
		{
			UpdateMagnetMovement_RandomItem();
		}
		// item moves toward the player
		else if(_is_magnet_mode) 
		{
			UpdateMagnetMovement();
		}
		// keep the item on the stone
		else if (_my_stone && _my_stone.IsMoving) 
		{
			// The item is only re-placed while the stone moves, so the offset must be set relative
			// to the stone's position before it starts.
			transform.position = _my_stone.transform.position + OffsetFromStoneBase;
		}
	}

	// toward the player
	protected virtual void UpdateMagnetMovement() // to be overriden
	{
	}

	// random balloon
	protected virtual void UpdateMagnetMovement_RandomItem() // to be overriden
	{
	}

	protected virtual void ProcessStonesBelow() // to be overriden
	{
		_my_stone = GetStoneBelow();
	}

	protected virtual void ProcessNoStonesBelow() // to be overriden
	{
	}

	public virtual void ProcessPlayerCollision() // to be overriden
	{
	}

	/// <summary>
	/// Magnet items are kept even when behind, because they are heading for the player.
	/// </summary>
	protected virtual bool CheckPositionToRemoveBehind
	{
		get
		{
			return Player && !_is_magnet_mode;
		}
	}

	/// <summary>
	/// Checks every 3 seconds rather than every frame; an item is despawned once the player is more
	/// than 2 units past it on z.
	/// </summary>
	IEnumerator UpdateLazy_RemoveItemsBehind()
	{
		while(true)
		{
			yield return new WaitForSeconds(3f);

			if (CheckPositionToRemoveBehind)
			{
				if(Player.position.z > transform.position.z + 2f)
				{
					// Despawns SpawnRoot rather than this object, so subclasses whose root is a
					// parent remove the whole hierarchy.
					PoolMan.Instance.DespawnItem(SpawnRoot);
				}
			}
		}
	}

	protected virtual float FindSpawnHeightOnStone() // to be overriden
	{
		return 0.75f;
	}

	protected virtual IEnumerator UpdateLazy_ActivateItemMovement() // to be overriden
	{
		yield break;
	}

	/// <summary>
	/// Casts from 5 units above down for 10 units, so stones up to 5 units below the item are
	/// found. Only layer 31 is hit.
	/// </summary>
	protected SteppingStone GetStoneBelow()
	{
		RaycastHit hit;
		Vector3 origin = transform.position;
		origin.y += 5f;
		if(Physics.Raycast(origin, Vector3.down, out hit, 10f, 1 << 31))
		{
			// Returns null when the hit object has no SteppingStone component.
			return hit.collider.gameObject.GetComponent<SteppingStone>();
		}

		return null;
	}

	protected virtual void ActivateItemMovement() // to be overriden
	{

	}

	/****************************************************************************************/
	#region EFFECT · SOUND
	/****************************************************************************************/

	public virtual void PlayEffect_ItemCollection() // to be overriden
	{
	}

	public virtual void PlaySound_ItemCollection() // to be overriden
	{
	}

	/****************************************************************************************/
	#endregion
	/****************************************************************************************/

}
