/*
 * Cycles the rail renderers' color from blue to red to green and back to blue. Each leg is 50
 * steps of 0.02 every 0.1 s, about 5 s. A second coroutine applies the current color to the first
 * six renderers every 0.1 s, so _renderer needs at least six entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RailColorControl : MonoBehaviour {
	public MeshRenderer[] _renderer;
	
	float r,g,b;

	void Start(){
		r=0;g=0;b=1;
		for(int i=0; i<_renderer.Length;i++){
			_renderer[i].material.color = Color.blue;
		}
		StartCoroutine("ColorChange");
		StartCoroutine("ColorUpdate");
	}

	IEnumerator ColorChange(){
		while(true)
		{
			for(int i=0; i<50; i++)
			{
				r += 0.02f;
				b -= 0.02f;
				yield return new WaitForSeconds(0.1f);
			}
			for(int i=0; i<50; i++)
			{
				g += 0.02f;
				r -= 0.02f;
				yield return new WaitForSeconds(0.1f);
			}
			for(int i=0; i<50; i++)
			{
				b += 0.02f;
				g -= 0.02f;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	IEnumerator ColorUpdate(){
		while(true)
		{
			for(int i=0; i<6;i++)
			{
				_renderer[i].material.color = new Color(r,g,b);
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
