// Stand-in for ScriptHookVDotNet's v2 API, GTA: not the game. Its world is plain memory: entities
// keep what is set on them, and the player is a ped that exists from the start. Game actions are
// recorded as the natives they stand for (see Native.cs). Members marked "host" are the host's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;

namespace GTA
{
	public abstract class Script
	{
		public event EventHandler Tick;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;

		public int Interval { get; set; }

		// host
		public void RaiseTick() { Tick?.Invoke(this, EventArgs.Empty); }
		public void RaiseKeyDown(Keys key) { KeyDown?.Invoke(this, new KeyEventArgs(key)); }
		public void RaiseKeyUp(Keys key) { KeyUp?.Invoke(this, new KeyEventArgs(key)); }
	}

	public enum Bone { SKEL_ROOT = 0 }

	public enum VehicleSeat { Driver = -1, Passenger = 0, LeftRear = 1, RightRear = 2 }

	public struct Model
	{
		private readonly string name;

		public Model(string name) { this.name = name; Hash = Function.HashKey(name); }

		public static implicit operator Model(string name) { return new Model(name); }

		public int Hash { get; }
		public bool IsHelicopter { get { return Function.Call<bool>(Native.Hash.IS_THIS_MODEL_A_HELI, Hash); } }

		public Vector3 GetDimensions()
		{
			OutputArgument min = new OutputArgument(), max = new OutputArgument();
			Function.Call(Native.Hash.GET_MODEL_DIMENSIONS, Hash, min, max);
			return max.GetResult<Vector3>() - min.GetResult<Vector3>();
		}

		public override string ToString() { return name; }
	}

	public abstract class Entity
	{
		private static int lastHandle;

		protected Entity(Model model, Vector3 position)
		{
			Handle = ++lastHandle;
			Model = model;
			Position = position;
			World.entities.Add(this);
		}

		public int Handle { get; }
		public Model Model { get; }
		public Vector3 Position { get; set; }
		public Vector3 Rotation { get; set; }
		public Vector3 Velocity { get; set; }
		/// <summary>
		/// IsDead and IsInAir can be set here, by the host and tests; in ScriptHookVDotNet both are
		/// read-only and come from the game.
		/// </summary>
		public bool IsDead { get; set; } // setter: host
		public bool IsInAir { get; set; } // setter: host
		public bool IsAlive { get { return !IsDead; } }

		public bool Exists() { return World.entities.Contains(this); }
		public void Delete() { World.entities.Remove(this); }
		public Blip AddBlip() { Function.Call(Hash.ADD_BLIP_FOR_ENTITY, this); return new Blip(); }
		public void Detach() { Function.Call(Hash.DETACH_ENTITY, this, true, true); }
		public void MarkAsNoLongerNeeded() { Function.Call(Hash.SET_ENTITY_AS_NO_LONGER_NEEDED, this); }

		public void ApplyForce(Vector3 direction, Vector3 rotation)
		{
			Function.Call(Hash.APPLY_FORCE_TO_ENTITY, this, 3, direction.X, direction.Y, direction.Z, rotation.X, rotation.Y, rotation.Z);
		}

		public override string ToString() { return GetType().Name + " " + Handle + " " + Model; }
	}

	public class Prop : Entity
	{
		public Prop(Model model, Vector3 position) : base(model, position) { } // host
	}

	public class Ped : Entity
	{
		public Ped(Model model, Vector3 position) : base(model, position) { Task = new Tasks(this); } // host

		public Vehicle CurrentVehicle { get; private set; }
		public WeaponCollection Weapons { get; } = new WeaponCollection();
		public Tasks Task { get; }
		public int Accuracy { get; set; }
		public bool CanRagdoll { get; set; }

		public bool IsInVehicle() { return CurrentVehicle != null; }

		public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
		{
			Task.LeaveVehicle();
			vehicle.seats[seat] = this;
			CurrentVehicle = vehicle;
		}

		public class Tasks
		{
			private readonly Ped ped;

			internal Tasks(Ped ped) { this.ped = ped; }

			/// <summary>
			/// ClearAll does nothing and records no native here, unlike ScriptHookVDotNet, where it
			/// clears the ped's tasks through the game.
			/// </summary>
			public void ClearAll() { }

			/// <summary>
			/// The ped leaves its seat at once and no native is recorded, while ScriptHookVDotNet
			/// gives the ped a task that the game carries out over time.
			/// </summary>
			public void LeaveVehicle()
			{
				if (ped.CurrentVehicle != null)
					foreach (var seat in ped.CurrentVehicle.seats.Where(s => s.Value == ped).ToList())
						ped.CurrentVehicle.seats.Remove(seat.Key);
				ped.CurrentVehicle = null;
			}
		}
	}

	public class Vehicle : Entity
	{
		internal readonly Dictionary<VehicleSeat, Ped> seats = new Dictionary<VehicleSeat, Ped>();

		public Vehicle(Model model, Vector3 position) : base(model, position) { } // host

		public Ped GetPedOnSeat(VehicleSeat seat)
		{
			seats.TryGetValue(seat, out Ped ped);
			return ped;
		}

		public Ped CreatePedOnSeat(VehicleSeat seat, Model model)
		{
			Ped ped = new Ped(model, Position);
			ped.SetIntoVehicle(this, seat);
			return ped;
		}
	}

	public class Blip
	{
		/// <summary>
		/// Records REMOVE_BLIP with no argument, unlike ScriptHookVDotNet, which passes the blip's
		/// handle.
		/// </summary>
		public void Remove() { Function.Call(Hash.REMOVE_BLIP); }
	}

	public class Weapon
	{
		public WeaponHash Hash { get; internal set; }
		public int Ammo { get; set; }
		public int AmmoInClip { get; set; }
	}

	public class WeaponCollection
	{
		private readonly Dictionary<WeaponHash, Weapon> weapons = new Dictionary<WeaponHash, Weapon>();

		/// <summary>Null for a weapon the ped does not hold.</summary>
		public Weapon this[WeaponHash hash] { get { weapons.TryGetValue(hash, out Weapon w); return w; } }
		public Weapon Current { get; private set; }

		public Weapon Give(WeaponHash hash, int ammo, bool equipNow, bool isAmmoLoaded)
		{
			if (!weapons.TryGetValue(hash, out Weapon w))
				weapons[hash] = w = new Weapon { Hash = hash };
			w.Ammo += ammo;
			if (equipNow)
				Current = w;
			return w;
		}

		public bool Select(Weapon weapon)
		{
			if (weapon == null || !weapons.ContainsValue(weapon))
				return false;
			Current = weapon;
			return true;
		}
	}

	public class Player
	{
		public Ped Character { get; } = new Ped("player_zero", Vector3.Zero);
		public int WantedLevel { get; set; }
	}

	public static class Game
	{
		private static float timeScale = 1;

		public static readonly HashSet<Keys> PressedKeys = new HashSet<Keys>(); // host
		public static Player Player { get; } = new Player();
		/// <summary>
		/// FPS stays 60 until set here; ScriptHookVDotNet derives it from the game's frame time and
		/// has no setter.
		/// </summary>
		public static float FPS { get; set; } = 60; // setter: host

		public static float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; Function.Call(Hash.SET_TIME_SCALE, value); }
		}

		public static bool IsKeyPressed(Keys key) { return PressedKeys.Contains(key); }
	}

	public static class GameplayCamera
	{
		public static Vector3 Position { get; set; }
		public static Vector3 Rotation { get; set; }
	}

	public static class World
	{
		internal static readonly List<Entity> entities = new List<Entity>();

		public static Ped[] GetNearbyPeds(Ped ped, float radius)
		{
			return entities.OfType<Ped>().Where(p => p != ped && p.Position.DistanceTo(ped.Position) <= radius).ToArray();
		}

		public static Vehicle CreateVehicle(Model model, Vector3 position) { return new Vehicle(model, position); }
		public static Ped CreatePed(Model model, Vector3 position) { return new Ped(model, position); }
	}
}
