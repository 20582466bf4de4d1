/*
 * On Start, sets the shared material's render queue, optionally as queue*10 plus a decimal digit;
 * a negative result is offset by 9999999.
 */
using UnityEngine;

[System.Serializable]
public class RendererQueue : MonoBehaviour {

	public int queue;
	public bool useDecimal;
	public int queueDecimal;
	
	public virtual void Start () {
		if(useDecimal)
		{
			queue = (int)((float)queue * 10);
			if(queue < 0)
			     queue -= queueDecimal;
			else queue += queueDecimal;
		}
		if(queue < 0)
			queue += 9999999;
		
		GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
	}
}
