/*
 * Static helpers for a game script that wrap the game's native calls and hold the script's shared
 * state. The state covers a pool of reusable sound ids, a cache of texture-file checks, a lazily
 * built list of weapon hashes, and per-ped backups of clothes and weapons. A backup record is
 * matched either by a non-zero model hash or by the ped itself. The save methods must run before
 * their restore counterparts, and a restore that finds no record does nothing. Several wrappers
 * catch every exception, clear it through the Visual Basic ProjectData calls and return a fallback
 * value.
 */
using GTA;
using GTA.Math;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using NAudio.Wave;

public partial class THelper
{
    /// <summary>
    /// The numbers GET_PED_TYPE returns are cast straight into this enum, so any value other than 6
    /// or 27 becomes an unnamed member.
    /// </summary>
    public enum pedType { Cop = 6, SWAT = 27 }
    // The game's control indices, 0 to 338, and decal types; none is named here.
    public enum controls { }
    public enum TDecalTypes { }
    public enum HeavyCarType { insurgent }

    public static Random TRandom;
    // Shared output arguments of Convert3dTo2d.
    public static GTA.Native.OutputArgument tmpResX = new GTA.Native.OutputArgument();
    public static GTA.Native.OutputArgument tmpResY = new GTA.Native.OutputArgument();
    public static List<TUserClothes> usersClothesList = new List<TUserClothes>();
    public static List<TWeaponBackup> userWeaponsBackup = new List<TWeaponBackup>();
    /// <summary>
    /// Filled once by getWeaponsList and then reused.
    /// </summary>
    public static List<GTA.Native.WeaponHash> weaponsList = new List<GTA.Native.WeaponHash>();
    /// <summary>
    /// Pool of sound ids: getSoundID takes from the front and releaseSoundID puts ids back.
    /// </summary>
    public static List<int> soundIDList = new List<int>();
    /// <summary>
    /// Every path checkTextureFile has asked about, whether or not the file existed at that first
    /// check.
    /// </summary>
    public static List<string> textureFilesList = new List<string>();
    /// <summary>
    /// The subset of textureFilesList that existed when it was first checked.
    /// </summary>
    public static List<string> textureFilesListOK = new List<string>();
    public static List<string> NIBSoundAliasList = new List<string>();
    public static double timeCoef = 1;
    public static bool bRestoreTimeScale = false;
    public static List<string> buttonPressedList = new List<string>();
    public static List<GTA.Ped> copsWithRPG = new List<GTA.Ped>();
    public static List<THeavyCarEnemy> heavyCarsList = new List<THeavyCarEnemy>();
    public static List<TParachutePed> parachutePedList = new List<TParachutePed>();
    // The frame rate that per-frame amounts are tuned for.
    public static int fpsBase = 60;
    /// <summary>
    /// Starts at the base rate.
    /// </summary>
    public static double avgFPS = fpsBase;
    public static DateTime timerPerformanceCheck = DateAndTime.Now;
    public static int performanceCheckPos = 0;
    public static List<double> performanceCheckList = new List<double>();

    public struct POINTAPI
    {
        public int X;
        public int Y;
    }

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool GetCursorPos(ref POINTAPI lpPoint);

    // Declared as the callers use it: the command and the answer buffer are both passed by
    // reference, and MCI writes its answer into the buffer.
    [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "mciSendStringA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public static extern int mciSendString([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpstrCommand, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpstrReturnString, int uReturnLength, int hwndCallback);

    /// <summary>
    /// The assembly's name less its last four characters: "SpeedUnleash.net" gives "SpeedUnleash".
    /// </summary>
    public static string getScriptname()
    {
        string name = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
        // A name shorter than four characters makes Substring throw.
        return name.Substring(0, name.Length - 4);
    }

    public static bool _iskeyPressed(Keys key)
    {
        return GTA.Game.IsKeyPressed(key);
    }

    public static bool Exists(GTA.Entity ent)
    {
        // The null test comes first so Exists() is never called on a null reference.
        return ent != null && ent.Exists();
    }
    public static bool isPed(GTA.Entity ent)
    {
        return ent is GTA.Ped;
    }
    public static bool isVehicle(GTA.Entity ent)
    {
        return ent is GTA.Vehicle;
    }
    public static bool isObject(GTA.Entity ent)
    {
        return ent is GTA.Prop;
    }
    public static int getHashKey(string name)
    {
        // Asks the game to hash name; callers pass the result wherever a model or other hash is
        // expected.
        return GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_HASH_KEY, name);
    }

    /// <summary>
    /// Turns a rotation in degrees (pitch X, yaw Z) into a unit direction; yaw 0 faces north.
    /// </summary>
    public static GTA.Math.Vector3 RotationToDirection(GTA.Math.Vector3 rotation)
    {
        double pitch = rotation.X * Math.PI / 180;
        double yaw = rotation.Z * Math.PI / 180;
        // Math.Abs keeps the horizontal length non-negative. Pitch 30, yaw 0 gives about (0,
        // 0.866, 0.5); pitch 0, yaw 90 gives (-1, 0, 0).
        double flat = Math.Abs(Math.Cos(pitch));
        return new GTA.Math.Vector3((float)(-Math.Sin(yaw) * flat), (float)(Math.Cos(yaw) * flat), (float)Math.Sin(pitch));
    }

    /// <summary>
    /// The ground under pos; pos itself when the game finds no ground there.
    /// </summary>
    public static GTA.Math.Vector3 getGroundPos(GTA.Math.Vector3 pos)
    {
        var groundZ = new GTA.Native.OutputArgument();
        // The native call writes the ground height into groundZ only when it returns true, so the
        // result is read only on that path.
        if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.GET_GROUND_Z_FOR_3D_COORD, pos.X, pos.Y, pos.Z, groundZ, false))
            return pos;
        return new GTA.Math.Vector3(pos.X, pos.Y, groundZ.GetResult<float>());
    }

    /// <summary>
    /// Requests the dictionary and answers whether it is loaded yet; call again until it is.
    /// </summary>
    public static bool anim_requestDict(string dict)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.REQUEST_ANIM_DICT, dict);
        return GTA.Native.Function.Call<bool>(GTA.Native.Hash.HAS_ANIM_DICT_LOADED, dict);
    }

    public static void playSoundFromEntity(int soundId, string sound, GTA.Entity ent, string soundSet)
    {
        // The soundId normally comes from getSoundID so that releaseSoundID can stop it and return
        // it to the pool afterwards.
        GTA.Native.Function.Call(GTA.Native.Hash.PLAY_SOUND_FROM_ENTITY, soundId, sound, ent, soundSet, 0, 0);
    }

    /// <summary>
    /// Requests the effect's asset and, once it is loaded, plays the effect once on the bone.
    /// </summary>
    public static void ptfx_triggerOnPedBone(GTA.Entity ped, int bone, string effect, string asset, GTA.Math.Vector3 offset, GTA.Math.Vector3 rot, double scale)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.REQUEST_NAMED_PTFX_ASSET, asset);
        // On the first call the asset is usually still loading, so nothing plays; the caller must
        // call again on a later frame.
        if (!GTA.Native.Function.Call<bool>(GTA.Native.Hash.HAS_NAMED_PTFX_ASSET_LOADED, asset))
            return;
        // Selects which asset the next particle call reads its effect from, so it has to come
        // immediately before the start call.
        GTA.Native.Function.Call(GTA.Native.Hash._SET_PTFX_ASSET_NEXT_CALL, asset);
        GTA.Native.Function.Call(GTA.Native.Hash.START_PARTICLE_FX_NON_LOOPED_ON_PED_BONE, effect, ped, offset.X, offset.Y, offset.Z, rot.X, rot.Y, rot.Z, bone, scale, false, false, false);
    }

    public static bool isButtonJustPressed(controls control)
    {
        // Reads control group 0 and is true only on the frame the control goes down, not while it
        // is held.
        return GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_CONTROL_JUST_PRESSED, 0, (int)control);
    }

    public static string getControlName(int index)
    {
        // Because controls has no named members, ToString gives the number as text, so index 22
        // gives "22".
        return ((controls)index).ToString();
    }

    public static void setCollision(GTA.Entity ent, bool collision = true, bool keepPhysics = true)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.SET_ENTITY_COLLISION, new GTA.Native.InputArgument[] {ent, collision, keepPhysics});
    }
    public static void clearPedBloodDamage(GTA.Ped p)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.CLEAR_PED_BLOOD_DAMAGE, new GTA.Native.InputArgument[] {
                p
            });
    }
    public static void applyPedBloogDamage(GTA.Ped p, string damage)
    {
        // Calls the native named by this hash with the ped, the damage name and two values of 1.0.
        GTA.Native.Function.Call((GTA.Native.Hash)5106960513763051839L, new GTA.Native.InputArgument[] {
                p,
                damage,
                1d,
                1d
            });
    }
    /// <summary>
    /// Projects a world point to the screen through the shared tmpResX and tmpResY arguments, which
    /// hold the result of the last call only.
    /// </summary>
    public static GTA.Math.Vector2 Convert3dTo2d(GTA.Math.Vector3 pos)
    {
        var ret = new GTA.Math.Vector2();
        bool isOK = GTA.Native.Function.Call<bool>((GTA.Native.Hash)3812348786834502901L, new GTA.Native.InputArgument[] {
                pos.X,
                pos.Y,
                pos.Z,
                tmpResX,
                tmpResY
            });
        // The results are read as double and narrowed to float. A failed projection gives (-1,
        // -1), so callers test for that pair rather than for a null value.
        if (isOK)
        {
            ret.X = (float)tmpResX.GetResult<double>();
            ret.Y = (float)tmpResY.GetResult<double>();
        }
        else
        {
            ret.X = -1;
            ret.Y = -1;
        }
        return ret;
    }
    public static void attachEntToEnt(GTA.Entity ent1, GTA.Entity ent2, int boneIndexEnt1, int boneIndexEnt2, GTA.Math.Vector3 offset, GTA.Math.Vector3 rot, bool p9 = false, bool isRel = false, bool ignoreUpVec = false, bool p12 = false, bool fixedRot = true)
    {
        // The argument order differs from the parameter order: boneIndexEnt2 goes third and
        // boneIndexEnt1 goes second from last, just before fixedRot.
        GTA.Native.Function.Call(GTA.Native.Hash.ATTACH_ENTITY_TO_ENTITY, new GTA.Native.InputArgument[] {
                ent1,
                ent2,
                boneIndexEnt2,
                offset.X,
                offset.Y,
                offset.Z,
                rot.X,
                rot.Y,
                rot.Z,
                p9,
                isRel,
                ignoreUpVec,
                p12,
                boneIndexEnt1,
                fixedRot
            });
    }

    public static void attachEntToEntPhysically(GTA.Entity ent1, GTA.Entity ent2, int boneEnt1, int boneEnt2, GTA.Math.Vector3 offset1, GTA.Math.Vector3 offset2, GTA.Math.Vector3 rot, bool rotFixed = false, double pu1ForceToBreak = 0, bool pu2 = false, bool pu3 = false, bool pu4 = false, int pu5 = 0)
    {
        // Both offsets are sent before the rotation. pu1ForceToBreak is sent before rotFixed, the
        // reverse of their order in the parameter list.
        GTA.Native.Function.Call(GTA.Native.Hash.ATTACH_ENTITY_TO_ENTITY_PHYSICALLY, new GTA.Native.InputArgument[] {
                ent1,
                ent2,
                boneEnt1,
                boneEnt2,
                offset1.X,
                offset1.Y,
                offset1.Z,
                offset2.X,
                offset2.Y,
                offset2.Z,
                rot.X,
                rot.Y,
                rot.Z,
                pu1ForceToBreak,
                rotFixed,
                pu2,
                pu3,
                pu4,
                pu5
            });
    }
    /// <summary>
    /// Signed difference heading_1 minus heading_2, in degrees, wrapped into the range -180 to 180;
    /// inputs are expected in the range 0 to 360.
    /// </summary>
    public static double headingDiff(double heading_1, double heading_2)
    {
        double ret;
        // Folds headings above 180 into the range -180 to 180, so 350 becomes -10.
        if (heading_1 > 180)
            heading_1 -= 360;
        if (heading_2 > 180)
            heading_2 -= 360;
        // The raw difference can now lie anywhere from -360 to 360. For example, 10 and 350 give
        // 10 - (-10) = 20, with no further wrapping.
        ret = heading_1 - heading_2;
        // For -190 the result is 360 + (-190) = 170.
        if (ret < -180)
            ret = 360 + ret;
        else if (ret > 180)
        {
            // For 170 and 190: 170 - (-170) = 340, then 360 - 340 = 20, which is negated to -20,
            // matching 170 - 190.
            ret = 360 - ret;
            if (ret > 0)
            {
                ret *= -1;
            }
        }
        return ret;
    }

    /// <summary>
    /// Clears every prop of model hash h within round metres of pos. Each one is detached, moved to
    /// the world origin and released, and the nearest match is then queried again.
    /// </summary>
    public static void clearObjects(int h, GTA.Math.Vector3 pos, double round=25.0)
    {
        try
        {
            GTA.Prop o = GTA.Native.Function.Call<GTA.Prop>(GTA.Native.Hash.GET_CLOSEST_OBJECT_OF_TYPE, new GTA.Native.InputArgument[] {
                    pos.X,
                    pos.Y,
                    pos.Z,
                    round,
                    h,
                    0
                });
            var mpo = new List<GTA.Prop>();
            // The distance test repeats the radius check, so a result farther than round ends the
            // loop as well as a missing one.
            while (Exists(o) && o.Position.DistanceTo(pos) < round)
            {
                try
                {
                    try
                    {
                        // A failure here is swallowed, and the following query still runs, so one
                        // stubborn object does not end the sweep by itself.
                        o.Detach();

                        o.Position = GTA.Math.Vector3.Zero;
                        o.MarkAsNoLongerNeeded();
                    }
                    catch (Exception ex)
                    {
                        Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                        Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                    }
                    o = GTA.Native.Function.Call<GTA.Prop>(GTA.Native.Hash.GET_CLOSEST_OBJECT_OF_TYPE, new GTA.Native.InputArgument[] {
                            pos.X,
                            pos.Y,
                            pos.Z,
                            round,
                            h,
                            0
                        });
                }
                catch (Exception ex)
                {
                    Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                    Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                }
                // mpo holds the objects already returned by the re-query. If the same object comes
                // back again, for example because moving it failed, the loop stops instead of
                // spinning forever.
                if (mpo.Contains(o))
                {
                    break;
                }
                mpo.Add(o);
            }
        }
        catch (Exception ex)
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
        }
    }

    public static pedType GetPedType(GTA.Ped p)
    {
        try
        {
            // A failing call falls through to return (pedType)(-1), which matches neither named
            // member.
            return (pedType)GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_PED_TYPE, new GTA.Native.InputArgument[] {
                    p
                });
        }
        catch (Exception ex)
        {
            Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
        }
        return (pedType)(-1);
    }

    public static GTA.Math.Vector2 getMousePos()
    {
        POINTAPI pos = new POINTAPI();
        // The return value of GetCursorPos is ignored; if it fails, the point stays at (0, 0).
        THelper.GetCursorPos(ref pos);
        return new GTA.Math.Vector2(pos.X, pos.Y);
    }
    public static bool expInArea(GTA.Math.Vector3 pos, double radius, short type = -1)
    {
        // The type is widened from short to int for the native call; the default of -1 is passed
        // through unchanged.
        return GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_EXPLOSION_IN_SPHERE, new GTA.Native.InputArgument[] {
                (int)type,
                pos.X,
                pos.Y,
                pos.Z,
                radius
            });
    }
    public static bool secExplosionInArea(GTA.Math.Vector3 pos, double area)
    {
        // Checks a fixed set of 10 explosion types in turn. The || operator stops at the first
        // hit, so the call count varies from 1 to 10 native calls.
        return expInArea(pos, area, 13) || expInArea(pos, area, 20) || expInArea(pos, area, 21) || expInArea(pos, area, 22) || expInArea(pos, area, 19) || expInArea(pos, area, 11) || expInArea(pos, area, 24) || expInArea(pos, area, 12) || expInArea(pos, area, 14) || expInArea(pos, area, 30);
    }
    public static bool realExplosionInArea(GTA.Math.Vector3 pos, double area)
    {
        // Checks a fixed set of 23 explosion types, disjoint from the set in secExplosionInArea,
        // and stops at the first hit.
        return expInArea(pos, area, 29) || expInArea(pos, area, 17) || expInArea(pos, area, 26) || expInArea(pos, area, 28) || expInArea(pos, area, 31) || expInArea(pos, area, 32) || expInArea(pos, area, 34) || expInArea(pos, area, 8) || expInArea(pos, area, 9) || expInArea(pos, area, 15) || expInArea(pos, area, 16) || expInArea(pos, area, 23) || expInArea(pos, area, 27) || expInArea(pos, area, 1) || expInArea(pos, area, 2) || expInArea(pos, area, 5) || expInArea(pos, area, 7) || expInArea(pos, area, 18) || expInArea(pos, area, 25) || expInArea(pos, area, 33) || expInArea(pos, area, 4) || expInArea(pos, area, 6) || expInArea(pos, area, 10);
    }
    public static void missionEntity(GTA.Entity ent, bool p1, bool p2)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.SET_ENTITY_AS_MISSION_ENTITY, new GTA.Native.InputArgument[] { ent, p1, p2 });
    }

    public static GTA.Math.Vector3 getCreationPos(double dist = 15.0, double worldDownAmount=15.0)
    {
        // The point lies dist units behind the camera's facing direction and worldDownAmount units
        // lower. With both defaults at 15 and the camera at height 100, the point ends 15 units
        // back horizontally, less if the camera is pitched, at height 85.
        return GameplayCamera.Position - THelper.RotationToDirection(GameplayCamera.Rotation) * (float)dist + GTA.Math.Vector3.WorldDown * (float)worldDownAmount;
    }
    /// <summary>
    /// Finds or creates the backup record for the ped, then replaces all four lists with the
    /// current state of slots 0 to 20, giving 21 entries each.
    /// </summary>
    public static void saveUserClothes(GTA.Ped user, int modelHash=0)
    {
        TUserClothes tUser = null;
        foreach (TUserClothes t in usersClothesList)
        {
            // A non-zero model hash matches any record saved under that hash, even one saved for a
            // different ped, so all peds of that model share one record.
            if ((t.modelHash == modelHash && modelHash != 0) || (t.user == user))
            {
                tUser = t;
                break;
            }
        }
        if (tUser == null)
        {
            tUser = new TUserClothes();
            tUser.modelHash = modelHash;
            tUser.bPlayer = (user == GTA.Game.Player.Character);
            usersClothesList.Add(tUser);
            tUser.user = user;
        }
        // Clearing the lists first means each save overwrites the previous one instead of
        // appending to it.
        tUser.comp_var.Clear();
        tUser.tex_var.Clear();
        tUser.prop_var.Clear();
        tUser.prop_tex_var.Clear();
        short i = 0;
        do
        {
            int drawable = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_PED_DRAWABLE_VARIATION, new GTA.Native.InputArgument[] { user, (int)i });
            int texture = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_PED_TEXTURE_VARIATION, new GTA.Native.InputArgument[] { user, (int)i });
            int prop = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_PED_PROP_INDEX, new GTA.Native.InputArgument[] { user, (int)i });
            int propTexture = GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_PED_PROP_TEXTURE_INDEX, new GTA.Native.InputArgument[] { user, (int)i });
            // Values are narrowed to short before storing; restoreUserClothes widens them back to
            // int.
            tUser.comp_var.Add((short)drawable);
            tUser.tex_var.Add((short)texture);
            tUser.prop_var.Add((short)prop);
            tUser.prop_tex_var.Add((short)propTexture);
            i = (short)(i + 1);
        } while (i <= 20);
    }
    /// <summary>
    /// Restores what saveUserClothes stored, using the same matching rule; without a saved record
    /// nothing changes.
    /// </summary>
    public static void restoreUserClothes(GTA.Ped user, int modelHash = 0)
    {
        TUserClothes tUser = null;
        foreach (TUserClothes t in usersClothesList)
        {
            if ((t.modelHash == modelHash && modelHash != 0) || (t.user == user))
            {
                tUser = t;
                break;
            }
        }
        if (tUser != null)
        {
            short i = 0;
            short stop = (short)(tUser.comp_var.Count - 1);
            for (i = 0; i <= stop; i++)
            {
                // A component is applied only when the game reports the drawable and texture pair
                // as valid for this ped, so a record saved from another model cannot set an
                // impossible variation.
                if (GTA.Native.Function.Call<bool>(GTA.Native.Hash.IS_PED_COMPONENT_VARIATION_VALID, new GTA.Native.InputArgument[] { user, (int)i, (int)tUser.comp_var[i], (int)tUser.tex_var[i] }))
                {
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_PED_COMPONENT_VARIATION, new GTA.Native.InputArgument[] { user, (int)i, (int)tUser.comp_var[i], (int)tUser.tex_var[i], 0 });
                }
            }
            // All props are removed before the saved ones are set, so props the ped gained after
            // the save do not remain.
            GTA.Native.Function.Call(GTA.Native.Hash.CLEAR_ALL_PED_PROPS, new GTA.Native.InputArgument[] { user });
            i = 0;
            stop = (short)(tUser.prop_var.Count - 1);
            for (i = 0; i <= stop; i++)
            {
                GTA.Native.Function.Call(GTA.Native.Hash.SET_PED_PROP_INDEX, new GTA.Native.InputArgument[] { user, (int)i, (int)tUser.prop_var[i], (int)tUser.prop_tex_var[i], false });
            }
        }
    }
/// <summary>
/// Records the ammo and clip ammo of each listed weapon whose entry in the ped's Weapons indexer is
/// non-null. It keeps one record per ped or per non-zero model hash, as the clothes backup does.
/// </summary>
public static void saveUserWeapons(GTA.Ped user, int modelHash = 0)
    {
        TWeaponBackup tBack = null;
        foreach (TWeaponBackup t in userWeaponsBackup)
        {
            if ((t.modelHash == modelHash && modelHash != 0) || (t.user == user))
            {
                tBack = t;
                break;
            }
        }
        if (tBack == null)
        {
            tBack = new TWeaponBackup();
            tBack.modelHash = modelHash;
            tBack.bPlayer = (user == GTA.Game.Player.Character);
            userWeaponsBackup.Add(tBack);
            tBack.user = user;
        }
        // Old entries are dropped so the record reflects only the latest save.
        tBack.weapons.Clear();
        foreach (GTA.Native.WeaponHash w in getWeaponsList())
        {
            if (!((user.Weapons[w]) == null))
            {
                TWeaponsList weapon = new TWeaponsList();
                weapon.weapon = w;
                weapon.ammo = user.Weapons[w].Ammo;
                weapon.ammoInClip = user.Weapons[w].AmmoInClip;
                tBack.weapons.Add(weapon);
            }
        }
    }
    /// <summary>
    /// Gives back each saved weapon with its saved ammo, then sets the total and clip ammo
    /// explicitly.
    /// </summary>
    public static void restorePedWeapons(GTA.Ped user, int modelHash = 0)
    {
        TWeaponBackup tBack = null;
        foreach (TWeaponBackup t in userWeaponsBackup)
        {
            if ((t.modelHash == modelHash && modelHash != 0) || (t.user == user))
            {
                tBack = t;
                break;
            }
        }
        if (tBack != null)
        {
            // The weapon held before the restore is remembered and selected again at the end, so
            // the ped ends up holding the same weapon it held before.
            GTA.Weapon cur = user.Weapons.Current;
            foreach (TWeaponsList w in tBack.weapons)
            {
                user.Weapons.Give(w.weapon, w.ammo, false, false);
                user.Weapons[w.weapon].Ammo = w.ammo;
                user.Weapons[w.weapon].AmmoInClip = w.ammoInClip;
            }
            user.Weapons.Select(cur);
        }
    }
/// <summary>
/// Builds the list of 53 weapon hashes on the first call and returns the same shared list on every
/// call, so a caller that edits it changes it for everyone.
/// </summary>
public static List<GTA.Native.WeaponHash> getWeaponsList()
    {
        if (weaponsList.Count == 0)
        {
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1357824103)));
            weaponsList.Add((GTA.Native.WeaponHash)584646201);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1074790547)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-494615257)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-270015777)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1786099057)));
            weaponsList.Add((GTA.Native.WeaponHash)2132975508);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1654528753)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1600701090)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-2084633992)));
            weaponsList.Add((GTA.Native.WeaponHash)2144741730);
            weaponsList.Add((GTA.Native.WeaponHash)171789620);
            weaponsList.Add((GTA.Native.WeaponHash)1593441988);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-2067956739)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1834847097)));
            weaponsList.Add((GTA.Native.WeaponHash)101631238);
            weaponsList.Add((GTA.Native.WeaponHash)2138347493);
            weaponsList.Add((GTA.Native.WeaponHash)1141786504);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1813897027)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1568386805)));
            weaponsList.Add((GTA.Native.WeaponHash)1305664598);
            weaponsList.Add((GTA.Native.WeaponHash)1627465347);
            weaponsList.Add((GTA.Native.WeaponHash)1317494643);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-102973651)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-771403250)));
            weaponsList.Add((GTA.Native.WeaponHash)984333226);
            weaponsList.Add((GTA.Native.WeaponHash)205991906);
            weaponsList.Add((GTA.Native.WeaponHash)1672152130);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1716189206)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-952879014)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1660422300)));
            weaponsList.Add((GTA.Native.WeaponHash)324215364);
            weaponsList.Add((GTA.Native.WeaponHash)1119849093);
            weaponsList.Add((GTA.Native.WeaponHash)615608432);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1466123874)));
            weaponsList.Add((GTA.Native.WeaponHash)1737195953);
            weaponsList.Add((GTA.Native.WeaponHash)883325847);
            weaponsList.Add((GTA.Native.WeaponHash)453432689);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1716589765)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1420407917)));
            weaponsList.Add((GTA.Native.WeaponHash)487013001);
            weaponsList.Add((GTA.Native.WeaponHash)1834241177);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1312131151)));
            weaponsList.Add((GTA.Native.WeaponHash)2017895192);
            weaponsList.Add((GTA.Native.WeaponHash)736523883);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-37975472)));
            weaponsList.Add((GTA.Native.WeaponHash)100416529);
            weaponsList.Add((GTA.Native.WeaponHash)126349499);
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1076751822)));
            weaponsList.Add(unchecked((GTA.Native.WeaponHash)(-1063057011)));
            weaponsList.Add((GTA.Native.WeaponHash)741814745);
            weaponsList.Add((GTA.Native.WeaponHash)911657153);
            weaponsList.Add((GTA.Native.WeaponHash)137902532);
        }
        return weaponsList;
    }
    public static void checkRandom()
    {
        if (TRandom == null)
            TRandom = new Random(DateAndTime.Now.Millisecond);
    }

    public static int addDecal(GTA.Math.Vector3 pos, TDecalTypes type, double pWidth=1, double pHeight=1, double timeOut=20.0, double opacity=1.0, double rCoef=0.1, double gCoef=0.1, double bCoef=0.1)
    {
        // The fixed values between the position and the size are passed to the game unchanged. The
        // function returns the game's handle for the new decal; by default it lasts 20.0 with
        // opacity 1.0 and colour coefficients of 0.1 each.
        return GTA.Native.Function.Call<int>(GTA.Native.Hash.ADD_DECAL, new GTA.Native.InputArgument[] {
                (int)type,
                pos.X,
                pos.Y,
                pos.Z,
                0,
                0,
                -1.0,
                0,
                1.0,
                0,
                pWidth,
                pHeight,
                rCoef, gCoef, bCoef,
                opacity,
                timeOut,
                0,
                0,
                0
            });
    }

    /// <summary>
    /// Takes a sound id from the pool, or asks the game for a fresh one when the pool is empty. It
    /// writes the id into sID, returns the same value, and removes it from the pool until
    /// releaseSoundID returns it.
    /// </summary>
    public static int getSoundID(ref int sID)
    {
        if (soundIDList.Count == 0)
            soundIDList.Add(GTA.Native.Function.Call<int>(GTA.Native.Hash.GET_SOUND_ID, new GTA.Native.InputArgument[] { }));
        sID = soundIDList[0];
        soundIDList.RemoveAt(0);
        return sID;
    }
    public static void releaseSoundID(int sId, bool bStop = true)
    {
        // Negative ids are ignored, so releasing an unset id of -1 does nothing.
        if (sId > -1)
        {
            if (bStop)
                GTA.Native.Function.Call(GTA.Native.Hash.STOP_SOUND, new GTA.Native.InputArgument[] { sId });
            // The Contains check keeps an id from entering the pool twice when it is released
            // twice, so getSoundID never hands one id to two callers because of a double release.
            if (!soundIDList.Contains(sId))
                soundIDList.Add(sId);
        }
    }

    /// <summary>
    /// The disk is checked only the first time a path is asked about. Later calls answer from the
    /// lists, so a file created after that first check is still reported as missing.
    /// </summary>
    public static bool checkTextureFile(string sFile)
    {
        if (!textureFilesList.Contains(sFile))
        {
            textureFilesList.Add(sFile);
            if (File.Exists(sFile))
                textureFilesListOK.Add(sFile);
        }
        return textureFilesListOK.Contains(sFile);
    }
}
