/*
 * Shows the name of a collected item, and keeps the item UI camera object active only while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class Comp_Item : MonoBehaviour
{
	public Text		_got_item_name;
	public GameObject _item_ui_cam;
	
	//--------------------------------
	
	public void SetGotItemName(string name)
	{
		_got_item_name.text = name;
	}
	
	//--------------------------------
	
	void OnEnable()
	{
		_item_ui_cam.SetActive(true);
	}
	
	void OnDisable()
	{
		_item_ui_cam.SetActive(false);
	}
}
