/*
 * Drives one falling object spawned by GameMode. Init picks its sprite, scale and spin from
 * typeObj, Update moves it down and turns it, and any trigger contact asks GameMode for an effect
 * and destroys the object.
 */
using UnityEngine;
using UniRx;
using System;
using VLib;
using System.Collections.Generic;

public class DownObject : MonoBehaviour
{
	public int typeObj;//0 stone 1 planet 3 bonus
	public bool isFly;
	int dir;
	public Collider objCollider;
	public List<Sprite> spriteList, spriteBonusList;
	SpriteRenderer spriteRenderer;
	public float speedK;
	void Update()
	{
		if (isFly) {
			// Falls 10 units per second times speedK; dir stays 0 unless Init set it, so only
			// types 0 and 1 spin.
			transform.position -= Vector3.up * Time.deltaTime * 10 * speedK;

			transform.eulerAngles += Vector3.forward  * Time.deltaTime * 50*dir;
		}
	}
	void OnTriggerEnter(Collider col)
	{
		GameMode.Inst.SpawnFx (transform.position, (typeObj == 3 ? 4 : 2));
		Destroy (gameObject);
	}
	public void Init()
	{
		spriteRenderer=GetComponent<SpriteRenderer>();
		if (typeObj <= 1) {
			spriteRenderer.sprite = spriteList [UnityEngine.Random.Range (0, 2)];
			transform.localScale = VLab.RandomVector3 (0.7f, 1.2f);
			dir = UnityEngine.Random.value > 0.5f ? 1 : -1;
		} else if (typeObj == 2||typeObj==3) {
			int num = GameMode.Inst.shieldCount <= 3 ? 4 : 5;

			spriteRenderer.sprite = spriteBonusList [UnityEngine.Random.Range (0, num)];
			transform.eulerAngles= Vector3.forward * UnityEngine.Random.Range (0, 360);
		} else {
			// Other types pick sprite 0 or 1, are drawn twice as large and expire by themselves,
			// after 6 s or 1 s.
			int vNum=UnityEngine.Random.value>0.5f ?  0:1;
			transform.localScale = VLab.RandomVector3 (0.7f, 1.2f)*2;
			spriteRenderer.sprite = spriteBonusList [vNum];
			Destroy (gameObject,vNum==0 ? 6: 1);

		}
	}
}
