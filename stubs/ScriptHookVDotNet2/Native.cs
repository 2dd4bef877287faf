// Stand-in for ScriptHookVDotNet's v2 API, GTA.Native: not the game. Every call is recorded in
// Function.Calls; Function.Call<T> answers from Function.Answers, which the host or a test fills
// in the game's place, else default(T). GET_HASH_KEY answers with the game's hash.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GTA.Native
{
	public enum Hash : ulong
	{
		ADD_BLIP_FOR_ENTITY, ADD_DECAL, APPLY_DAMAGE_TO_PED, APPLY_FORCE_TO_ENTITY, ATTACH_ENTITY_TO_ENTITY, ATTACH_ENTITY_TO_ENTITY_PHYSICALLY,
		CLEAR_ALL_PED_PROPS, CLEAR_PED_BLOOD_DAMAGE, CLEAR_SEQUENCE_TASK, CLEAR_TIMECYCLE_MODIFIER, CLOSE_SEQUENCE_TASK, DETACH_ENTITY, DRAW_RECT,
		GET_CLOSEST_OBJECT_OF_TYPE, GET_GROUND_Z_FOR_3D_COORD, GET_HASH_KEY, GET_MODEL_DIMENSIONS, GET_PED_DRAWABLE_VARIATION,
		GET_PED_PROP_INDEX, GET_PED_PROP_TEXTURE_INDEX, GET_PED_TEXTURE_VARIATION, GET_PED_TYPE, GET_SOUND_ID,
		HAS_ANIM_DICT_LOADED, HAS_NAMED_PTFX_ASSET_LOADED, IS_CONTROL_JUST_PRESSED, IS_EXPLOSION_IN_SPHERE,
		IS_PED_COMPONENT_VARIATION_VALID, IS_THIS_MODEL_A_HELI, OPEN_SEQUENCE_TASK, PLAY_SOUND_FROM_ENTITY, REMOVE_BLIP,
		REQUEST_ANIM_DICT, REQUEST_NAMED_PTFX_ASSET, SET_CURRENT_PED_VEHICLE_WEAPON, SET_ENTITY_AS_MISSION_ENTITY,
		SET_ENTITY_AS_NO_LONGER_NEEDED, SET_ENTITY_COLLISION, SET_ENTITY_MAX_SPEED, SET_PED_COMPONENT_VARIATION, SET_PED_PROP_INDEX,
		SET_TEXT_CENTRE, SET_TEXT_COLOUR, SET_TEXT_FONT, SET_TEXT_OUTLINE, SET_TEXT_SCALE, SET_TIME_SCALE, SET_TIMECYCLE_MODIFIER,
		SET_TIMECYCLE_MODIFIER_STRENGTH, START_PARTICLE_FX_NON_LOOPED_ON_PED_BONE, STOP_SOUND, TASK_COMBAT_PED, TASK_LEAVE_VEHICLE,
		TASK_PARACHUTE_TO_TARGET, TASK_PERFORM_SEQUENCE, TASK_VEHICLE_CHASE, TASK_VEHICLE_SHOOT_AT_COORD, UPDATE_ONSCREEN_KEYBOARD,
		_ADD_TEXT_COMPONENT_STRING, _DRAW_TEXT, _SET_PTFX_ASSET_NEXT_CALL, _SET_TEXT_ENTRY,
	}

	public enum WeaponHash : uint
	{
		AdvancedRifle = 0xAF113F99, HomingLauncher = 0x63AB0442, Parachute = 0xFBAB5776, RPG = 0xB1CA77B1,
	}

	public class InputArgument
	{
		public object Value;

		public InputArgument(object value) { Value = value; }

		public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
		public static implicit operator InputArgument(int value) { return new InputArgument(value); }
		public static implicit operator InputArgument(uint value) { return new InputArgument(value); }
		public static implicit operator InputArgument(float value) { return new InputArgument(value); }
		public static implicit operator InputArgument(double value) { return new InputArgument((float)value); }
		public static implicit operator InputArgument(string value) { return new InputArgument(value); }
		// The game takes an entity by its handle, so there is no null entity.
		public static implicit operator InputArgument(Entity value) { return new InputArgument(value ?? throw new NullReferenceException()); }

		public override string ToString()
		{
			return Convert.ToString(Value is string ? "\"" + Value + "\"" : Value, CultureInfo.InvariantCulture);
		}
	}

	public class OutputArgument : InputArgument
	{
		public OutputArgument() : base(null) { }

		public T GetResult<T>()
		{
			return Value == null ? default(T) : (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public static class Function
	{
		/// <summary>Every native called, in order; the host and tests read and clear it.</summary>
		public static readonly List<KeyValuePair<Hash, InputArgument[]>> Calls = new List<KeyValuePair<Hash, InputArgument[]>>();
		/// <summary>The game's answers, by native; an answer may also set the OutputArguments it is given.</summary>
		public static readonly Dictionary<Hash, Func<InputArgument[], object>> Answers = new Dictionary<Hash, Func<InputArgument[], object>>();

		public static void Call(Hash hash, params InputArgument[] arguments)
		{
			Call<object>(hash, arguments);
		}

		public static T Call<T>(Hash hash, params InputArgument[] arguments)
		{
			Calls.Add(new KeyValuePair<Hash, InputArgument[]>(hash, arguments));
			object answer = null;
			if (hash == Hash.GET_HASH_KEY)
				answer = HashKey((string)arguments[0].Value);
			else if (Answers.TryGetValue(hash, out Func<InputArgument[], object> game))
				answer = game(arguments);
			if (answer == null)
				return default(T);
			if (answer is T)
				return (T)answer;
			return (T)Convert.ChangeType(answer, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>The game's hash of a name: Jenkins' one-at-a-time of the lower-cased name.</summary>
		public static int HashKey(string name)
		{
			uint h = 0;
			foreach (char c in name.ToLowerInvariant()) {
				h += c;
				h += h << 10;
				h ^= h >> 6;
			}
			h += h << 3;
			h ^= h >> 11;
			h += h << 15;
			return unchecked((int)h);
		}

		public static string Format(KeyValuePair<Hash, InputArgument[]> call)
		{
			return call.Key + "(" + string.Join(", ", call.Value.Select(a => a.ToString())) + ")";
		}
	}
}
