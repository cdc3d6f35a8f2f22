/*
 * Data holders: a Group lists stone sets and a random flag, and a GroupPool lists groups.
 */
using UnityEngine;

public class Group : MonoBehaviour
{
	public GameObject[] Sets;

	[SerializeField]
	public StoneSet[] StoneSets;

	public bool IsRandom;
}

public class GroupPool : MonoBehaviour
{
	public Group[] Groups;
}
