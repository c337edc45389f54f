/*
 * Drives level 1 through the crane and checks that biomass reaches the bio plant and is burned
 * away. Each test rebuilds the game and uses Level1 to set the shared claw and plant fields. A
 * unit counts as held while it is a child of the claw, so PickUp and DropIn wait on the claw's
 * child count. The tests cover energy mixing, the truck that refills an emptied spawn point,
 * queueing a second unit behind the burning one, and a reset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CraneTests
{
	/// <summary>
	/// Units hang under this transform while held, so its childCount is 1 when carrying and 0 after
	/// a drop.
	/// </summary>
	static Transform claw;
	static BioEnergy plant;

	// Level 1 with a patient town, so that no protest ends it while the crane works.
	static void Level1()
	{
		Game.Build();
		Game.StartGame();
		Game.PatientTown();
		claw = GameObject.Find("Claw").transform;
		plant = Game.Find<BioEnergy>();
	}

	static GameObject[] BioMass() { return GameObject.FindGameObjectsWithTag("BioMass"); }

	/// <summary>
	/// Holds the key until the claw's child count reaches the target, with 4 as the wait limit.
	/// </summary>
	static void PickUp() { Game.Hold("down", () => claw.childCount == 1, 4); }
	static void DropIn() { Game.Hold("up", () => claw.childCount == 0, 4); }

	[Fact]
	public void PickupAndDropFeedTheBioPlant()
	{
		Level1();
		Assert.Equal(3, BioMass().Length);
		PickUp();
		// Single throws unless exactly one unit hangs under the claw, so this also checks that
		// only one was picked up.
		Transform unit = claw.Cast<Transform>().Single();
		DropIn();
		Assert.Same(unit, plant.unit);
		Game.Run(1);
		Assert.True(GameManager.EBio > 0);
		Game.WaitFor(() => GameManager.EBio >= 1, 10);
		// Coal weighs half and wind and bio a quarter each, so EBio 1 with no coal or wind gives
		// energy 0.25.
		Assert.Equal(0.5f * GameManager.ECoal + 0.25f * (GameManager.EWind + GameManager.EBio), GameManager.energy, 0.01f);
		Assert.True(Vector3.Distance(unit.position, plant.endPos.position) < 3.5f);
		// Unity's == treats a destroyed object as null, so this wait ends once the burned unit is
		// destroyed.
		Game.WaitFor(() => unit == null, 12);
		Assert.InRange(GameManager.EBio, -0.01f, 0.01f);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void TheTruckRefillsTheEmptiedSpawnPoint()
	{
		Level1();
		PickUp();
		float grabbed = Time.time;
		var truck = GameObject.Find("Truck").GetComponent<Animation>();
		Game.WaitFor(() => truck.isPlaying, 36);
		// The truck starts 33.9 to 34.2 seconds after the grab.
		Assert.InRange(Time.time - grabbed, 33.9f, 34.2f);
		Game.WaitFor(() => BioMass().Length == 4, 4);
		Assert.Contains(BioMass(), b => b.transform.parent.position == new Vector3(0, 0, 10));
		Game.WaitFor(() => truck["Take 001"].time == 0 && !truck.isPlaying, 3);
		Assert.Equal(3, GameManager.Stage);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void ASecondUnitIsHeldBackUntilTheBurnPassesAddLimitThenQueues()
	{
		Level1();
		PickUp();
		DropIn();
		Transform first = plant.unit;
		Engine.KeyDown("right");
		// Forty frames' worth of right key moves the claw to the next pile, checked below as x of
		// about -2.
		Game.Run(40 / 60f);
		Engine.KeyUp("right");
		PickUp();
		Assert.Equal(-2, claw.position.x, 1);
		Transform second = claw.Cast<Transform>().Single();
		Engine.KeyDown("left");
		Engine.KeyDown("up");
		Game.Run(3);
		Engine.KeyUp("left");
		var crane = Game.Find<Crane>();
		Assert.Equal(3, crane.transform.position.z, 2);
		Assert.True(crane.audioBlock.isPlaying);
		// A drop is refused while the first unit still burns below addLimit.
		Assert.False(crane.ValidateDrop());
		Game.WaitFor(() => claw.childCount == 0, 20);
		Engine.KeyUp("up");
		Assert.True(plant.burnPct >= plant.addLimit);
		Assert.Same(first, plant.unit);
		Game.WaitFor(() => plant.unit == second, 5);
		Assert.True(first == null);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void AResetClearsTheBiomassAndLaysANewOneOnEverySpawnPoint()
	{
		Level1();
		PickUp();
		Game.Press("r");
		Game.Run(0.1f);
		Assert.Equal(0, claw.childCount);
		// The positions of the spawnRoot children, which every new biomass must sit on.
		var spawns = plant.spawnRoot.Cast<Transform>().Select(t => t.position).ToArray();
		Assert.Equal(3, BioMass().Length);
		Assert.All(BioMass(), b => Assert.Contains(b.transform.parent.position, spawns));
	}
}
