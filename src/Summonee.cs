/*
 * Base class for pooled mounts that carry the player. On init the mount moves to the player, locks
 * the player's movement and character controller, flags the player as riding, and parents the
 * player to the mount's saddle bone at zero local offset. The player's original parent is kept so
 * a subclass can restore it on landing.
 */
using UnityEngine;

public class Summonee : PoolObj 
{
	private Transform _summoner;
	private ControllerJumper _summoner_controller;
	protected Transform _saved_summoner_parent;
	private Transform _attach_bone;

	protected Transform Summoner
	{
		get 
		{
			if (_summoner == null && GameObject.FindGameObjectWithTag("Player") != null) 
			{
				_summoner = GameObject.FindGameObjectWithTag("Player").transform;
			}
			return _summoner;
		}
	}

	protected ControllerJumper SummonerController
	{
		get 
		{
			if (_summoner_controller == null) 
			{
				_summoner_controller = Summoner.GetComponent<ControllerJumper> ();
			}
			return _summoner_controller;
		}
	}

	protected Transform Saddle
	{
		get 
		{
			if (_attach_bone == null) 
			{
				_attach_bone = Util.GetChildTransformByName (transform, "Point_saddle");
			}
			return _attach_bone;
		}
	}

	public virtual float MySpeed { get { return 0; } }

	protected override void Init()
	{
		base.Init ();

		// Without a Point_saddle child, the mount stays where it is and the player is not locked
		// or attached.
		if (Saddle == null) 
		{
			Debug.LogError (" No Saddle bone. ");
			return;
		}

		transform.position = Summoner.position;

		SummonerController.SetCanMove_Delayed(0, false);
		SummonerController.SetActiveCharacterController_Delayed (0, false);
		SummonerController.SetIsOnSummoneeFlag(true);
		SummonerController.SetWasSummonJumpFlag (true);
		SummonerController.ResetLandingSuccessful ();

		SummonerController.ResetCharacterRotation(); 
		SummonerController.UpdateCharacterFacing(0.7f);
		SummonerController.StopJumpChargingEffect ();
		SummonerController.JumpCancel (); 

		SummonerController.MySummonee = this;
		_saved_summoner_parent = Summoner.parent;
		Summoner.SetParent (Saddle);
		Summoner.transform.localPosition = Vector3.zero;
		Summoner.transform.localRotation = Quaternion.identity;

		SummonerController.SetGuidingMarkerRotationFlag (false);

		// The mount is centred on x = 0 after the player is seated, so the player moves with it.
		Vector3 pos = transform.position;
		pos.x = 0;
		transform.position = pos;
	}

	public virtual void InitAttributes(SummoneeInfo info)
	{
	}
}
