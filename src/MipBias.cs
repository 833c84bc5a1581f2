/*
 * At start, sets each listed texture to bilinear filtering with the given mipmap bias, where
 * negative values favour sharper mips.
 */
using UnityEngine;
using System.Collections.Generic;

public class MipBias : MonoBehaviour {

	public List<Texture2D> textures;
	public float bias = -2;

	void Start () {
		foreach (var t in textures)
		{
			t.mipMapBias = bias;
			t.filterMode = FilterMode.Bilinear;
		}
	}
	
	void Update () {
	
	}
}
