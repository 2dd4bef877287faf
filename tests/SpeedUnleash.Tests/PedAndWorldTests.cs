using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

public class PedAndWorldTests : GameTest
{
	[Theory]
	[InlineData(10, 350, 20)]
	[InlineData(170, -20, -170)]
	[InlineData(-20, 170, 170)]
	public void HeadingDiffWrapsIntoPlusMinus180(double heading1, double heading2, double expected)
	{
		// The difference heading1 − heading2 is wrapped. For example, 10 − 350 = −340 becomes 20,
		// and 170 − (−20) = 190 becomes −170.
		Assert.Equal(expected, THelper.headingDiff(heading1, heading2), 6);
	}

	[Fact]
	public void ClearObjectsMovesEachPropAwayAndStopsOnOneAlreadyHandled()
	{
		Prop stuck = new Prop("prop_bin_01a", Vector3.Zero);
		Function.Answers[Hash.GET_CLOSEST_OBJECT_OF_TYPE] = a => stuck;

		// Moved to the origin, which is where the search is: the game keeps answering it.
		THelper.clearObjects(stuck.Model.Hash, Vector3.Zero);
		// There are two detaches: the first finding, then the same prop found again, where the
		// loop stops instead of running on.
		Assert.Equal(2, calls(Hash.DETACH_ENTITY).Count);
	}

	[Fact]
	public void ClothesComeBackSlotForSlotWhereTheVariationIsValid()
	{
		Ped ped = World.CreatePed("a_m_y_hipster_01", Vector3.Zero);
		// Each answer encodes its slot, so every restored value can be traced back to the slot it
		// came from.
		Function.Answers[Hash.GET_PED_DRAWABLE_VARIATION] = a => 100 + (int)a[1].Value;
		Function.Answers[Hash.GET_PED_TEXTURE_VARIATION] = a => 200 + (int)a[1].Value;
		Function.Answers[Hash.GET_PED_PROP_INDEX] = a => 300 + (int)a[1].Value;
		Function.Answers[Hash.GET_PED_PROP_TEXTURE_INDEX] = a => 400 + (int)a[1].Value;
		THelper.saveUserClothes(ped);

		// Only even slots are valid, so odd slots must be skipped rather than restored.
		Function.Answers[Hash.IS_PED_COMPONENT_VARIATION_VALID] = a => (int)a[1].Value % 2 == 0;
		Function.Calls.Clear();
		THelper.restoreUserClothes(ped);

		var components = calls(Hash.SET_PED_COMPONENT_VARIATION);
		Assert.Equal(11, components.Count);
		Assert.All(components, a => {
			int slot = (int)a[1].Value;
			Assert.Equal(0, slot % 2);
			Assert.Equal(new object[] { ped, slot, 100 + slot, 200 + slot, 0 }, System.Array.ConvertAll(a, x => x.Value));
		});
		// Props are cleared once before being set again.
		Assert.Same(ped, Assert.Single(calls(Hash.CLEAR_ALL_PED_PROPS))[0].Value);
		var props = calls(Hash.SET_PED_PROP_INDEX);
		Assert.Equal(21, props.Count);
		// Slot 20 gets back its saved 320 and 420.
		Assert.Equal(new object[] { ped, 20, 320, 420, false }, System.Array.ConvertAll(props[20], x => x.Value));
	}

	[Fact]
	public void WeaponsComeBackWithAmmoAndClipAndTheCurrentWeaponStaysSelected()
	{
		Ped ped = World.CreatePed("a_m_y_hipster_01", Vector3.Zero);
		ped.Weapons.Give(WeaponHash.AdvancedRifle, 120, false, true).AmmoInClip = 30;
		Weapon pistol = ped.Weapons.Give(unchecked((WeaponHash)453432689), 40, true, true);
		THelper.saveUserWeapons(ped);

		// The rifle's ammo is changed after saving, so the restore has to put back 120 and 30
		// itself.
		ped.Weapons[WeaponHash.AdvancedRifle].Ammo = 1;
		ped.Weapons[WeaponHash.AdvancedRifle].AmmoInClip = 1;
		THelper.restorePedWeapons(ped);

		Assert.Equal(120, ped.Weapons[WeaponHash.AdvancedRifle].Ammo);
		Assert.Equal(30, ped.Weapons[WeaponHash.AdvancedRifle].AmmoInClip);
		Assert.Equal(40, pistol.Ammo);
		Assert.Same(pistol, ped.Weapons.Current);
	}

	[Fact]
	public void ScreenAndCreationPositions()
	{
		const Hash world3dToScreen2d = (Hash)3812348786834502901L;
		// The screen position comes back through the fourth and fifth output arguments.
		Function.Answers[world3dToScreen2d] = a => { a[3].Value = 0.25f; a[4].Value = 0.75f; return true; };
		Vector2 onScreen = THelper.Convert3dTo2d(new Vector3(1, 2, 3));
		Assert.Equal(new[] { 0.25f, 0.75f }, new[] { onScreen.X, onScreen.Y });
		// When the point is off screen, the answer is the marker (-1, -1).
		Function.Answers[world3dToScreen2d] = a => false;
		Vector2 offScreen = THelper.Convert3dTo2d(new Vector3(1, 2, 3));
		Assert.Equal(new[] { -1f, -1f }, new[] { offScreen.X, offScreen.Y });

		// Facing west (yaw 90): 15 behind is 15 east, and 15 down.
		GameplayCamera.Position = new Vector3(0, 0, 100);
		GameplayCamera.Rotation = new Vector3(0, 0, 90);
		Vector3 creation = THelper.getCreationPos();
		Assert.Equal(15, creation.X, 3);
		Assert.Equal(0, creation.Y, 3);
		Assert.Equal(85, creation.Z, 3);
	}
}
