/*
 * Drives THelper's enemy code against the stub game: a heavy car, helicopter passengers
 * parachuting down, cops armed with rockets, a pushed victim and the mass coefficient. Tests fill
 * Function.Answers, call THelper directly and read the natives left in Function.Calls; THelper's
 * static lists are cleared first, since they outlive a test.
 */
using System;
using System.Linq;
using System.Threading;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

public class EnemyTests : GameTest
{
	[Fact]
	public void HeavyCarSpawnsChasesShootsAndIsFinishedOnceDestroyed()
	{
		THelper.heavyCarsList.Clear();
		Ped target = World.CreatePed("a_m_y_hipster_01", new Vector3(0, 100, 0));
		THelper.dispatchHeavyCar(target, THelper.HeavyCarType.insurgent);
		THelper.THeavyCarEnemy car = Assert.Single(THelper.getHeavyCarsList());
		Assert.Equal(THelper.getHashKey("insurgent"), car.veh.Model.Hash);
		Assert.Equal(3, car.shooter.Count(p => p.CurrentVehicle == car.veh));
		Assert.Single(calls(Hash.ADD_BLIP_FOR_ENTITY));

		THelper.heavyCarsTick(100);
		Assert.Equal(new object[] { car.driver, target }, calls(Hash.TASK_VEHICLE_CHASE).Single().Select(a => a.Value));
		Assert.Empty(calls(Hash.TASK_VEHICLE_SHOOT_AT_COORD));
		// The first tick only starts the chase; after about 460 ms the next tick has each shooter
		// fire at the target's position, (0, 100, 0).
		Thread.Sleep(460);
		THelper.heavyCarsTick(100);
		var shots = calls(Hash.TASK_VEHICLE_SHOOT_AT_COORD);
		Assert.Equal(car.shooter, shots.Select(a => a[0].Value));
		Assert.All(shots, a => Assert.Equal(new object[] { 0f, 100f, 0f }, a.Skip(1).Take(3).Select(x => x.Value)));
		Assert.Equal(THelper.getHashKey("VEHICLE_WEAPON_TURRET_INSURGENT"), calls(Hash.SET_CURRENT_PED_VEHICLE_WEAPON)[0][1].Value);

		// With the vehicle marked dead, the next tick drops the car, removes its blip and releases
		// its peds.
		car.veh.IsDead = true;
		THelper.heavyCarsTick(100);
		Assert.Empty(THelper.getHeavyCarsList());
		Assert.Single(calls(Hash.REMOVE_BLIP));
		Assert.Equal(4, calls(Hash.TASK_LEAVE_VEHICLE).Count);
		Assert.Equal(5, calls(Hash.SET_ENTITY_AS_NO_LONGER_NEEDED).Count);
	}

	[Fact]
	public void HelicopterPassengersParachuteToThePoint50UnitsAhead()
	{
		THelper.parachutePedList.Clear();
		// Every model counts as a helicopter, and the ground probe writes 5 into its out argument
		// a[3]; from the heli at (0, 0, 100) the landing point is (0, 50, 7), 50 along Y and 2
		// above that ground.
		Function.Answers[Hash.IS_THIS_MODEL_A_HELI] = a => true;
		Function.Answers[Hash.GET_GROUND_Z_FOR_3D_COORD] = a => { a[3].Value = 5f; return true; };
		Vehicle heli = World.CreateVehicle("maverick", new Vector3(0, 0, 100));
		Ped passenger = heli.CreatePedOnSeat(VehicleSeat.Passenger, "s_m_y_swat_01");
		passenger.Position = heli.Position;

		THelper.evadePassengers(heli, Game.Player.Character, WeaponHash.RPG);
		Assert.Null(passenger.Weapons[WeaponHash.AdvancedRifle]);
		Assert.NotNull(passenger.Weapons[WeaponHash.RPG]);
		// One argument object is passed to both sequence natives, so Assert.Same compares them by
		// reference.
		Assert.Same(calls(Hash.OPEN_SEQUENCE_TASK)[0][0], calls(Hash.CLEAR_SEQUENCE_TASK).Single()[0]);
		THelper.TParachutePed jumper = Assert.Single(THelper.parachutePedList);
		Assert.Equal(new[] { 0f, 50f, 7f }, new[] { jumper.landingPos.X, jumper.landingPos.Y, jumper.landingPos.Z });

		// No parachute task is given while the passenger sits; once out and in the air, two ticks
		// give just one, and landing takes the jumper off the list.
		THelper.heavyCarsTick(100);
		Assert.Empty(calls(Hash.TASK_PARACHUTE_TO_TARGET));
		passenger.Task.LeaveVehicle();
		passenger.IsInAir = true;
		THelper.heavyCarsTick(100);
		THelper.heavyCarsTick(100);
		Assert.Single(calls(Hash.TASK_PARACHUTE_TO_TARGET));
		Assert.NotNull(passenger.Weapons[WeaponHash.Parachute]);
		Assert.Single(THelper.parachutePedList);
		passenger.IsInAir = false;
		THelper.heavyCarsTick(100);
		Assert.Empty(THelper.parachutePedList);
	}

	[Fact]
	public void CopsGetRocketsOnlyOnWholeSecondsAtTheWantedLevelUpToTheLimit()
	{
		THelper.TRandom = null;
		THelper.copsWithRPG.Clear();
		// Away from the peds of other tests.
		Game.Player.Character.Position = new Vector3(5000, 0, 0);
		Ped[] cops = Enumerable.Range(0, 3).Select(i => World.CreatePed("s_m_y_cop_01", Game.Player.Character.Position)).ToArray();
		Ped civilian = World.CreatePed("a_m_y_hipster_01", Game.Player.Character.Position);
		// GET_PED_TYPE gives 4 for the civilian and 6 otherwise, which is what marks the cops.
		Function.Answers[Hash.GET_PED_TYPE] = a => a[0].Value == civilian ? 4 : 6;
		Game.Player.WantedLevel = 2;

		// With wanted level 2, neither 1500 ms, which is not a whole second, nor the level
		// argument 3 arms anyone; at 1000 ms and level 2 the limit 2 arms two cops, and a limit of
		// 5 arms the third.
		THelper.copsWithRPGTick(1500, 2, 2);
		THelper.copsWithRPGTick(1000, 3, 2);
		Assert.Empty(THelper.copsWithRPG);

		THelper.copsWithRPGTick(1000, 2, 2);
		Assert.Equal(cops.Take(2), THelper.copsWithRPG);
		// Cops already armed are not added twice.
		THelper.copsWithRPGTick(1000, 2, 5);
		Assert.Equal(cops, THelper.copsWithRPG);
		Assert.All(cops, c => Assert.Contains(c.Weapons.Current.Hash, new[] { WeaponHash.RPG, WeaponHash.HomingLauncher }));
		Assert.Null(civilian.Weapons.Current);

		cops[0].IsDead = true;
		THelper.copsWithRPGTick(1000, 2, 2);
		Assert.Equal(cops.Skip(1), THelper.copsWithRPG);
		Game.Player.Character.Position = Vector3.Zero;
	}

	[Fact]
	public void VictimIsPushedUpToItsTargetSpeedForAWindowThatScalesWithTime()
	{
		Ped ped = World.CreatePed("a_m_y_hipster_01", Vector3.Zero);
		var victim = new THelper.TVictim(ped) { flightDir = Vector3.WorldNorth };
		victim.tick();
		ped.Velocity = new Vector3(0, 7, 0);
		victim.tick();
		Assert.Single(calls(Hash.APPLY_FORCE_TO_ENTITY));

		// Hit 350 ms ago at time scale 0.5, the victim is still in its window and bDone is
		// SKEL_ROOT; at scale 1 the same 350 ms is past the window and bDone is -1.
		victim.timerHit = DateTime.Now.AddMilliseconds(-350);
		THelper.changeTimeStale(0.5);
		victim.tick();
		Assert.Equal(Bone.SKEL_ROOT, victim.bDone);
		THelper.restoreTimeScale();
		victim.tick();
		Assert.Equal((Bone)(-1), victim.bDone);
		Assert.Equal(1, THelper.getTimeCoef());
	}

	[Fact]
	public void MassCoefficientFollowsTheModelsFootprint()
	{
		// Dimensions are max minus min of the out arguments a[1] and a[2]; a 3 by 10 footprint
		// gives the mule about 0.57 but the insurgent 0.5, and a 2 by 4 footprint gives 1.0.
		Function.Answers[Hash.GET_MODEL_DIMENSIONS] = a => { a[1].Value = Vector3.Zero; a[2].Value = new Vector3(3, 10, 2); return null; };
		Assert.Equal(0.57, (double)THelper.getMassCoef(World.CreateVehicle("mule", Vector3.Zero)), 2);
		Assert.Equal(0.5, (double)THelper.getMassCoef(World.CreateVehicle("insurgent", Vector3.Zero)));
		Function.Answers[Hash.GET_MODEL_DIMENSIONS] = a => { a[1].Value = Vector3.Zero; a[2].Value = new Vector3(2, 4, 1); return null; };
		Assert.Equal(1.0, (double)THelper.getMassCoef(World.CreateVehicle("adder", Vector3.Zero)));
	}
}
