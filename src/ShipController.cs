/*
 * Steers the player ship sideways toward the held pointer and resolves its hits with falling
 * objects. Inst sets the ship and GameMode's starting shield count; Update and OnTriggerEnter do
 * nothing without a ship or while Game.isGame is false; Close clears the ship and restores the
 * position Awake recorded.
 */
using UnityEngine;

public class ShipController : MonoBehaviour
{
	[Header("Настройки")]
	[Tooltip("Ширина поля: указатель от края до края экрана")]
	public float fieldWidth = 10;
	public float speedK = 2;

	Ship ship;
	Vector3 startPos;

	void Awake()
	{
		startPos = transform.localPosition;
	}

	/// <summary>
	/// Starts control for the run's ship, none when null, with one shield a shield image at most.
	/// </summary>
	public void Inst(Ship ship)
	{
		this.ship = ship;
		// Titan's shield 8 with three images gives 3; a null ship gives 0.
		GameMode.Inst.shieldCount = ship ? (int)Mathf.Clamp(ship.shield, 0, GameMode.Inst.shieldImages.Count) : 0;
		ShowShield();
	}

	public void Close()
	{
		ship = null;
		transform.localPosition = startPos;
	}

	void Update()
	{
		if (!ship || !Game.instance.isGame.Value || !Input.GetMouseButton(0)) return;

		// Moves sideways toward the pointer, faster with a higher speedUp.
		float target = (Input.mousePosition.x / Screen.width - 0.5f) * fieldWidth;
		float step = ship.speedUp * speedK * Time.deltaTime;
		Vector3 pos = transform.localPosition;
		// The move is capped at step and never passes the target: with speedUp 5, speedK 2 and a
		// 0.02 s frame, step is 0.2.
		pos.x += Mathf.Clamp(target - pos.x, -step, step);
		transform.localPosition = pos;
	}

	void OnTriggerEnter(Collider col)
	{
		DownObject down = col.GetComponent<DownObject>();
		if (!ship || !down || !Game.instance.isGame.Value) return;

		GameMode gm = GameMode.Inst;
		DataSave ds = Setting.Inst.ds;

		if (down.typeObj <= 1) // stone, planet
		{
			// A hazard spends a shield and counts toward qDestroy; without one the run is lost,
			// and only this path saves progress.
			if (gm.shieldCount > 0)
			{
				gm.shieldCount--;
				ds.qDestroy++;
				gm.SpawnFx(transform.position, 6);
			}
			else
			{
				ds.qLose++;
				gm.SpawnFx(transform.position, 3);
				gm.Lose();
				Setting.Inst.SaveProgress();
			}
		}
		else if (down.typeObj == 3) // shield
		{
			// A shield pickup adds one, capped at the number of shield images.
			gm.shieldCount = (int)Mathf.Clamp(gm.shieldCount + 1, 0, gm.shieldImages.Count);
		}
		else // bonus
		{
			ds.qBonus++;
			gm.SpawnFx(transform.position, 5);
		}

		ShowShield();
	}

	void ShowShield()
	{
		GameMode gm = GameMode.Inst;

		for (int i = 0; i < gm.shieldImages.Count; i++)
		{
			gm.shieldImages[i].sprite = gm.shieldSprites[i < gm.shieldCount ? 1 : 0];
		}
	}
}
