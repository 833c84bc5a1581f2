using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	// Boots to the garage and loads the player's map, as the garage's drive button does.
	static void ToMap(Map.eMapId map = Map.eMapId.city, Weapon.eWeaponID weapon = Weapon.eWeaponID.None)
	{
		Game.ToGarage();
		CGame.Instance.player.MapId = map;
		if (weapon != Weapon.eWeaponID.None) {
			CGame.Instance.player.ownedWeapons[weapon] = new int[1];
		}
		CGame.Instance.player.SelectedWeaponID = weapon;
		CGame.Instance.ChangeScene(CGame.Instance.player.MapId);
		Engine.Run(0.5f);
	}

	static void StartRun()
	{
		Game.Do("tap btn_start");
		Engine.Run(2);
	}

	[Fact]
	public void Debug_Run()
	{
		ToMap(Map.eMapId.city, Weapon.eWeaponID.MachineGun);
		System.Console.WriteLine(Game.Screen());
		StartRun();
		Engine.Hold(KeyCode.LeftArrow);
		Engine.Run(3);
		Engine.Release(KeyCode.LeftArrow);
		Engine.Run(20);
		var v = Gamelogic.GameMode().vehicle;
		System.Console.WriteLine("weapon " + (v.Weapon != null) + " " + (v.Weapon != null ? v.Weapon.transform.position.ToString() + v.Weapon.gameObject.activeInHierarchy : "") + " car " + v.Position + " alive ros " + Object.FindObjectsOfType<RoadObject>().Count(r => r.IsAlive) + " all " + Object.FindObjectsOfType<RoadObject>().Length);
		foreach (var r in Object.FindObjectsOfType<RoadObject>()) System.Console.WriteLine(r.type + " " + r.transform.position + " " + r.IsAlive + " " + (r.zombie != null ? r.zombie.Health() : -1));
		System.Console.WriteLine(Game.Screen());
		System.Console.WriteLine(string.Join("\n", Engine.Log.Where(l => !l.StartsWith("0.") && !l.StartsWith("1.") && !l.StartsWith("2."))));
	}
}
