/*
 * Controls a balloon's look through its child SkinnedMeshRenderer. It swaps between the question
 * and simple mesh-and-material pairs, tweens the colour with DOTween, and punches or grows the
 * scale. The scale recorded in Awake lets ResetScale kill tweens and restore it. OnEnable turns
 * the renderer back on after HideBalloon has hidden it.
 */
using UnityEngine;
using DG.Tweening;

public class BalloonLook : MonoBehaviour {

	[SerializeField] Color[] _colors;
	[SerializeField] Material _balloon_material_opaq;
	[SerializeField] Material _balloon_material_alpha;
	[SerializeField] Mesh _mesh_simple_balloon;
	[SerializeField] Mesh _mesh_question_balloon;
	private SkinnedMeshRenderer _renderer;

	private Vector3 _scale_original;

    protected SkinnedMeshRenderer MyRenderer {
        get {
            if (_renderer == null) {
                _renderer = GetComponentInChildren<SkinnedMeshRenderer>();
            }
        
            return _renderer;
        }
    }

	void Awake() {
		_scale_original = transform.localScale;
	}

	void OnEnable() {
		MyRenderer.enabled = true;
	}

	private void SwitchMaterial(Material mat) {
		// Setting Renderer.material gives this renderer its own material instance, so the colour
		// tween in ChangeColor affects only this balloon.
		MyRenderer.material = mat;
	}

	private void SwitchMesh(Mesh msh) {
		MyRenderer.sharedMesh = msh;
	}

	public void ShowSimpleBalloon() {
		SwitchMaterial (_balloon_material_alpha);
		SwitchMesh (_mesh_simple_balloon);
	}

	public void ShowQuesiontBalloon() {
		SwitchMaterial (_balloon_material_opaq);
		SwitchMesh (_mesh_question_balloon);
	}

	public void ChangeColor(int index) {
		// The index must fall within _colors. The shader's "_Color" property is tweened to the new
		// colour over 1.5 seconds.
		MyRenderer.material.DOColor (_colors[index], "_Color", 1.5f);
	} 

	public int TotalNumColor {
		get {
			return _colors.Length;
		}
	}

	public void ShakeAndScale(bool do_scale) {
		// After the punch finishes, do_scale grows the balloon to 1.1 times its current scale.
		// Repeated calls compound, for example 1.0, then 1.1, then 1.21.
		transform.DOPunchScale (Vector3.one * 0.2f, 1.0f, 10, 1f).OnComplete (() => {
			if(do_scale)
				transform.DOScale(transform.localScale*1.1f, 0.5f); 
			});
	}

	public void ResetScale() {
		// Passing false kills the tweens without completing them, so a pending grow callback does
		// not run after the reset.
		transform.DOKill (false);
		transform.localScale = _scale_original;
	}

	public void HideBalloon() {
		MyRenderer.enabled = false;
	}

}
