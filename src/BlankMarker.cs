/*
 * Once a second, while GameManager reports GS_Play and is_stone_found is true, disables the first
 * Renderer found on this object or its children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlankMarker : MonoBehaviour {

	private Renderer _rend;

	private bool is_stone_found;

    private Renderer MyRenderer {
        get {
			if ( _rend == null ) {
				_rend = GetComponentInChildren < Renderer > ();
			} 

			return _rend;
        }

    }

	void Start () {
		StartCoroutine ( UpdateLazy () );
	}

	IEnumerator UpdateLazy () {

		while ( true ) {
			// The check runs before the wait, so it first happens on the coroutine's first step.
			if (GameManager.Instance != null && GameManager.Instance.gameState == eGameState.GS_Play && is_stone_found) {
				MyRenderer.enabled = false;
			}
			yield return new WaitForSeconds ( 1f );
		}
	}
}
