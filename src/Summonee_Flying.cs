/*
 * A flying mount whose look comes from the eagle level and whose motion comes from a FlyingObject
 * component. Init sets the material and grows the scale by level before the base class seats the
 * player, and InitAttributes passes the tuning to the FlyingObject. After the highest point, a new
 * trigger on the world_block layer lands it. The player is placed one unit above the hit object
 * and given control back, and the mount's scale is restored before it returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Summonee_Flying : Summonee 
{
	[SerializeField]
	private Material[] _materials;

	protected Vector3 _orig_scale;

	private FlyingObject _flying_object;
	public FlyingObject GetFlyingObject
	{
		get 
		{
			if (_flying_object == null) 
			{
				_flying_object = gameObject.GetComponent<FlyingObject> ();
				if (_flying_object == null) 
				{
					_flying_object = gameObject.AddComponent<FlyingObject> ();
				}
			}
			return _flying_object;
		}
	}

	public override float MySpeed 
	{
		get { return GetFlyingObject.MyForwardSpeed; }
	}

	private void SetMaterial(int level)
	{
		// Levels are 1-based, so level 1 uses the first material; level 0 or one above the
		// material count is out of range.
		GetComponentInChildren<Renderer> ().material = _materials [level - 1];
	}

	private void SetScale(int level)
	{
		_orig_scale = transform.localScale;
		float scale_multiple = 0.2f;
		Vector3 add_scale = new Vector3 (level, level, level) * scale_multiple;
		// Each level adds 0.2 on every axis, e.g. level 3 adds 0.6; the scale from before this
		// growth is saved for Landing to restore.
		transform.localScale += add_scale;
	}

	private IEnumerator AddMovementModule(float seconds)
	{
		yield return new WaitForSeconds (seconds);
		_flying_object = gameObject.AddComponent<FlyingObject> ();
	}

	protected override void Init()
	{
		SetMaterial (SummonManager.Instance.MyLevel);
		SetScale (SummonManager.Instance.MyLevel);

		base.Init ();
	}

	public override void InitAttributes(SummoneeInfo info)
	{
		GetFlyingObject.InitAttributes (info);

		if (SummonerController.IsAirborne) 
		{
			GetFlyingObject.AdjustMaxHeight ();
		}
		SummonerController.ResetHitStone ();
	}

	private Collider _hit_trigger_prev;

	void OnTriggerEnter(Collider hit)
	{
		// Triggers are ignored on the way up, so the mount cannot land before reaching its highest
		// point.
		if (GetFlyingObject.IsReachedHighestPoint == false) 
		{
			return;
		}

		// A repeat of the same collider is ignored, so one block triggers the landing only once.
		if (_hit_trigger_prev == hit) 
		{
			return;
		}
		_hit_trigger_prev = hit;

		if (hit.gameObject.layer == LayerMask.NameToLayer ("world_block")) 
		{
			Landing (hit);
		}
	}

	private void Landing(Collider hit)
	{
		Summoner.SetParent (_saved_summoner_parent);
		Vector3 pos = hit.gameObject.transform.position;
		pos.y++;
		Summoner.position = pos;
		SummonerController.SetCanMove_Delayed (0.2f, true);
		SummonerController.SetActiveCharacterController_Delayed (0.1f, true);
		SummonerController.SetIsOnSummoneeFlag(false);
		SummonerController.MySummonee = null;

		if (CommonEffectManager.Instance) 
		{
			CommonEffectManager.Instance.PlayEffect (eCommonEffect.CE_Summon_Eagle, Summoner.position);
		}

		transform.localScale = _orig_scale;
		PoolMan.Instance.DespawnItem (gameObject);

		GameManager.Instance.OnEndedEableMode ();
	}
}
