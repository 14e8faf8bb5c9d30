/*
 * Holds a ship's stats and renderer; SetColor applies one of its color textures, or tints the
 * material black for an out-of-range index, leaving the texture as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ship : MonoBehaviour {
[Header("Настройки")]
	public int number;
	public string shipName;
	public int speedUp;
	public int shield;
	public int attack;
[Header("Объекты")]
	public MeshRenderer meshRenderer;
	public Collider objCollider;
[Header("Ресурсы")]
	public List<Texture> colorTextures;
	public void SetColor(int numColor){
		if (numColor >= 0 && numColor <= colorTextures.Count - 1) {
			meshRenderer.material.color = Color.white;
			meshRenderer.material.mainTexture = colorTextures [numColor];
		} else
			meshRenderer.material.color = Color.black;
	}
}
