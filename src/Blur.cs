/*
 * Draws each frame rendered by the attached camera through a material made in Awake from the named
 * shader.
 */
using UnityEngine;

public class Blur : MonoBehaviour {

	private Material mat;

	void Awake () {
		mat = new Material (Shader.Find ("NorroRix/Blur"));
	}

	void Update () {
	
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest) {
		Graphics.Blit (src, dest, mat);
	}

}
