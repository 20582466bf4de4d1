using UnityEngine;

public class TextShaderChange : MonoBehaviour {

	public Shader newShader;
	public Color newColor;
	
	/// <summary>
	/// The shader is set on this renderer's own material instance, but the colour on the shared
	/// material, so every renderer sharing it takes the colour.
	/// </summary>
	void Start () {
		GetComponent<Renderer>().materials[0].shader = newShader;
		GetComponent<Renderer>().sharedMaterial.color = newColor;
	}

	void Update() {
		
		// camera only rotates around Y axis with small margin
		
			if(Camera.main) {

				// Hidden while the main camera sits at a smaller x than the text.
				if(Camera.main.transform.position.x < transform.position.x) {
					GetComponent<Renderer>().enabled = false;
				}
				else {
					GetComponent<Renderer>().enabled = true;
				}
			}
			
	}
}
