/*
 * Maps effect types to particle prefabs and spawns them through PoolMan at identity rotation.
 * Start builds the lookup keyed by each enum value's name. Every PlayEffect overload returns early
 * when the mapped prefab is null; the scale overload also resizes the spawned effect through
 * RippleEffect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CommonEffectInfo
{
	public eCommonEffect	_type;
	public ParticleSystem	_effect_prefab;
}

public class CommonEffectManager : Singleton_Destroy<CommonEffectManager>
{
	[SerializeField]
	private CommonEffectInfo[] _effect_info;

	protected Dictionary<string,ParticleSystem> _effect_dictionary = new Dictionary<string, ParticleSystem>();

	public static CommonEffectManager Instance{
		get{ return InstanceBase; }
	}

	void Start()
	{
		InitEffectDictionary();
	}

	/// <summary>
	/// Add throws on a repeated effect type. The lookup is empty until Start runs, and the indexers
	/// in PlayEffect throw KeyNotFoundException for any type that was not listed.
	/// </summary>
	void InitEffectDictionary()
	{
		for( int i=0; i<_effect_info.Length; i++ ){
			_effect_dictionary.Add( _effect_info[i]._type.ToString(), _effect_info[i]._effect_prefab ); 
		}
	}

	public void PlayEffect(eCommonEffect eEffectType, Transform coinTrans)
	{
		ParticleSystem ps = _effect_dictionary[eEffectType.ToString()];

		if( ps==null ) return;

		PoolMan.Instance.SpawnParticle( ps , coinTrans.position, Quaternion.identity);
	}
	
	public void PlayEffect(eCommonEffect eEffectType, Vector3 position)
	{
		ParticleSystem ps = _effect_dictionary[eEffectType.ToString()];
	
		if( ps==null ) return;
	
		PoolMan.Instance.SpawnParticle(ps, position, Quaternion.identity);
	}

	public void PlayEffect(eCommonEffect eEffectType, Vector3 position, Vector3 scale)
	{
		ParticleSystem ps = _effect_dictionary[eEffectType.ToString()];
	
		if( ps==null ) return;
	
		ParticleSystem created = PoolMan.Instance.SpawnParticle(ps, position, Quaternion.identity);
		if( created!=null ){
			// The spawned effect must carry a RippleEffect component; otherwise GetComponent
			// returns null and the call throws.
			created.GetComponent<RippleEffect>().SetNewScale(scale);
		}
	}
}
