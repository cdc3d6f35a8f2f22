/*
 * A pickup that turns the player into a character: on collision its mesh replaces the player's
 * animated mesh and becomes the selected character. The three subclasses then set their own
 * ownership flag and save the character. Despawning when left behind targets the parent object,
 * because the mesh sits under a spawn root.
 */
using UnityEngine;

public class Item_Character : Item
{
	protected eCharacterID CharacterID
	{
		get
		{
			return _char_ID;
		}
	}
	[SerializeField] protected eCharacterID _char_ID;

	// parent is the spawn root
	protected override Transform SpawnRoot
	{
		get
		{
			return transform.parent;
		}
	}

	#region EFFECT · SOUND
	public override void PlayEffect_ItemCollection()
	{
		if(CommonEffectManager.Instance)
		{
			CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_CollectCharacterItem, transform.position);
		}
	}

	public override void PlaySound_ItemCollection()
	{
		if(CommonSoundManager.Instance)
		{
			CommonSoundManager.Instance.PlaySound(eCommonSound.CS_CollectCharacterItem);
		}
	}
	#endregion EFFECT · SOUND

	#region COLLISION
	public override void ProcessPlayerCollision()
	{
		base.ProcessPlayerCollision();

		// switch character mesh
		SwitchMesh();

		// choose character
		CharacterGenerator.Instance.SelectedCharacter = CharacterID;
	}

	/// <summary>
	/// Takes the player's first child Animator object as the old mesh and renames it. Turning the
	/// spawn root first flips this mesh 180° in world space, and assigning transform.parent keeps
	/// that world rotation. The mesh then sits at the player's origin on layer 30 with its
	/// SphereCollider off. The old mesh is destroyed after the swap, and facing values are
	/// reinitialized last.
	/// </summary>
	protected void SwitchMesh()
	{
		GameObject old_mesh = Player.GetComponentInChildren<Animator>().gameObject;
		old_mesh.name = "set_old";
		gameObject.transform.parent.Rotate(new Vector3(0, 180, 0));
		gameObject.transform.parent = Player;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.layer = 30;

		SphereCollider col = gameObject.GetComponent<SphereCollider>();
		col.enabled = false;

		Destroy(old_mesh);

		Jumper.InitFacingRotationValues();
	}
	#endregion COLLISION
}

#region I, II, III

/// <summary>
/// Each variant runs the base swap and selection first, then sets its own ownership flag and saves
/// the character.
/// </summary>
public class Item_Character_i : Item_Character
{
	public override void ProcessPlayerCollision()
	{
		base.ProcessPlayerCollision();
		DataManager.Instance.SetHaveItemCharacter_i(true);
		DataManager.Instance.AddCharacterAndSave(CharacterID);
	}
}

public class Item_Character_ii : Item_Character
{
	public override void ProcessPlayerCollision()
	{
		base.ProcessPlayerCollision();
		DataManager.Instance.SetHaveItemCharacter_ii(true);
		DataManager.Instance.AddCharacterAndSave(CharacterID);
	}
}

public class Item_Character_iii : Item_Character
{
	public override void ProcessPlayerCollision()
	{
		base.ProcessPlayerCollision();
		DataManager.Instance.SetHaveItemCharacter_iii(true);
		DataManager.Instance.AddCharacterAndSave(CharacterID);
	}
}

#endregion
