/*
 * Holds the serialized settings for one crane game theme: its scene prefab and skybox, the UI
 * objects and texts for its lock, selection, puzzle and unlock cost, and its fog and ambient
 * lighting values. It has no methods, so other code reads these fields to set up the theme and its
 * selection entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CrainTheme
{	
	public	bool _b_lock = true;
	public GameObject _Prefab;
	public eCrainTheme _type;
	public Material _sky_box;
	public GameObject 	_go_lock = null;
	public GameObject 	_go_selected = null;
	public GameObject 	_go_required = null;
	public GameObject 	_go_puzzle = null;
	public GameObject 	_go_puzzle_compleated = null;
	public GameObject 	_go_coin_for_unlock = null;
	public GameObject 	_go_help = null;
	public Text 	_t_coin_amount_for_unlock = null;
	public Text 	_t_coin_amount_for_unlock_disabled = null;
	public Text 	_t_requirement = null;
	public Text 	_t_requirement_amount_of_key = null;
	public Text 	_t_requirement1 = null;
	public Text 	_t_requirement2 = null;
	public Text 	_t_requirement3 = null;
	public Text 	_t_requirement4 = null;

	/// <summary>
	/// New entries start from the defaults below, such as fog ending at 300 and a white sky colour,
	/// until they are changed per theme.
	/// </summary>
	[Header("Fog")] public bool _fog;
	public float _fog_distance_start;
	public float _fog_distance_end = 300;

	[Header("Environment Lighting")]
	public Color _sky_color = new Color32(255, 255, 255, 255);

	public Color _equator_color = new Color32(112, 160, 231, 255);
	public Color _ground_color = new Color32(112, 137, 255, 255);

	public Color _fog_color = new Color32(128, 128, 128, 255);
	
}
