/*
 * Provides the sound, enemy, slow-motion and timing helpers for THelper, along with small data
 * holders for clothes, weapons and animation dictionaries. NIBSoundPlayer plays a file through
 * either NAudioPlayer or Windows MCI command strings, and TSmoothSoundChange alternates two such
 * players to loop a track. TVictim pushes a hit entity along a direction for a short window scaled
 * by THelper.timeCoef, which changeTimeStale derives from the game time scale. Heavy car enemies
 * and parachuting peds register themselves in static lists, and heavyCarsTick drives and prunes
 * both lists. The performance-check helpers record elapsed times per checkpoint and draw them on
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GTA;
using GTA.Native;
using GTA.Math;

public partial class THelper
{
    /// <summary>
    /// Wraps an animation dictionary name so that request() can be called on it repeatedly.
    /// </summary>
    public class TAnimDict
    {
        public String dict;
        public TAnimDict(String sDict)
        {
            dict = sDict;
        }
        public bool request()
        {
            // Returns whatever anim_requestDict reports for this dictionary.
            return anim_requestDict(dict);
        }
    }
    /// <summary>
    /// Holds a ped's saved appearance: its model hash plus four parallel short lists for component
    /// and prop variations and textures.
    /// </summary>
    public class TUserClothes
    {
        public Ped user;
        public int modelHash;
        public List<short> comp_var;
        public List<short> tex_var;
        public List<short> prop_var;
        public List<short> prop_tex_var;
        public bool bPlayer;
        /// <summary>
        /// Only user, bPlayer and the four lists get initial values here; modelHash keeps its
        /// default of zero.
        /// </summary>
        public TUserClothes()
        {
            user = null;
            this.comp_var = new List<short>();
            this.tex_var = new List<short>();
            this.prop_var = new List<short>();
            this.prop_tex_var = new List<short>();
            bPlayer = false;
        }
    }
    /// <summary>
    /// Holds one weapon entry with its total ammo and the ammo loaded in the clip.
    /// </summary>
    public class TWeaponsList
    {
        public WeaponHash weapon;
        public int ammo;
        public int ammoInClip;
    }
    /// <summary>
    /// Holds a snapshot of a ped's weapons, keyed by the ped and its model hash.
    /// </summary>
    public class TWeaponBackup
    {
        public Ped user;
        public int modelHash;
        public bool bPlayer;
        public List<TWeaponsList> weapons;
        public TWeaponBackup()
        {
            this.modelHash = 0;
            this.bPlayer = false;
            this.weapons = new List<TWeaponsList>();
        }
    }
    /// <summary>
    /// Plays one sound file through one of two backends chosen from the script's ini. When
    /// construction fails, bWorking stays false and every method returns at once; getLength and
    /// getPosition then return 0.
    /// </summary>
    public class NIBSoundPlayer
    {
        public string sAlias;
        /// <summary>
        /// Set only after a backend opened the file successfully, and checked first by every public
        /// method.
        /// </summary>
        private bool bWorking = false;

        /// <summary>
        /// loopSound records what the caller asked for, while loopingSound is the live flag that
        /// loopTick reads; pausing clears only loopingSound so that resume can restore it.
        /// </summary>
        private bool loopSound = false;
        private bool loopingSound = false;

        /// <summary>
        /// Cached once at construction from getLength, and used by loopTick to detect the end of
        /// the track.
        /// </summary>
        public int lenght;

        //naudio2
        private NAudioPlayer nPlayer;
        private bool bUseNaudio2 = true;

        private string positionBuffer;

        /// <summary>
        /// Throws right away when the file is missing. Any later failure, including a duplicate MCI
        /// alias, is swallowed and leaves the player inactive.
        /// </summary>
        public NIBSoundPlayer(string sFile, string pAlias)
        {
            if (!File.Exists(sFile) ) throw new System.Exception("File not found: " + sFile);
            try
            {
                String messOne;

                // "SpeedUnleash.net" reads settings from ".\Scripts\SpeedUnleash.ini".
                CustomIniFile CustomIni = new CustomIniFile(@".\Scripts\" + THelper.getScriptname() + ".ini");
                // When the ini has no bUseNaudio2 entry yet, one is written before it is read
                // back.
                if (Operators.CompareString(CustomIni.ReadINI("bUseNaudio2", "general", ""), "", false) == 0)
                {
                    Version os = Environment.OSVersion.Version;
                    if (os.Major < 6 || os.Minor < 1)
                    { //(win7 = 6.1)
                        CustomIni.WriteINI("bUseNaudio2", "general", "0");
                    }
                    else
                    {
                        CustomIni.WriteINI("bUseNaudio2", "general", "0");
                    }
                }
                // Any value other than "1" selects the MCI path; a missing key reads as "1".
                bUseNaudio2 = (Operators.CompareString(CustomIni.ReadINI("bUseNaudio2", "general", "1"), "1", false) == 0);
                double iNAudioVolume;

                // NAudioVolume defaults to 1.5. The value is rewritten to 1.5 when it is missing
                // or does not parse as a double.
                if (Operators.CompareString(CustomIni.ReadINI("NAudioVolume", "general", ""), "", false) == 0)
                {
                    CustomIni.WriteINI("NAudioVolume", "general", "1.5");
                }

                if (!double.TryParse(CustomIni.ReadINI("NAudioVolume", "general", "1.5"), out iNAudioVolume))
                {
                    iNAudioVolume = 1.5;
                    CustomIni.WriteINI("NAudioVolume", "general", "1.5");
                }

                if (!bUseNaudio2)
                {
                    // MCI aliases are global to the process, so each one may be opened only once;
                    // NIBSoundAliasList tracks the aliases in use.
                    if (THelper.NIBSoundAliasList.Contains(pAlias)) throw new System.Exception("Alias already exists: " + pAlias);

                    sAlias = pAlias;

                    // The MCI command opens the file under the alias, and all later commands
                    // address the sound through that alias.
                    messOne = "Open \"" + sFile + "\" alias " + pAlias;
                    String messTwo = Conversions.ToString(0);
                    mciSendString(ref messOne, ref messTwo, 0, 0);

                    bWorking = true;
                }
                else
                {
                    try {
                        nPlayer = new NAudioPlayer(sFile);
                        nPlayer.setVolume(iNAudioVolume);
                        bWorking = true;
                    } catch(System.Exception ex) {

                    }
                }

                NIBSoundAliasList.Add(sAlias);

                // Runs last, so that bWorking is already set and the length can actually be
                // queried.
                lenght = getLength();
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Plays the sound once. With bFromBeginning it rewinds first; otherwise it continues from
        /// the current position. Any pending loop is cancelled.
        /// </summary>
        public void play(System.Boolean bFromBeginning = true)
        {
            if (!bWorking) return;

            if (bUseNaudio2)
            {
                nPlayer.play(bFromBeginning);
            }
            else
            {
                String messOne;
                String messTwo;
                if (bFromBeginning)
                {
                    messOne = "seek " + sAlias + " to start";
                    messTwo = Conversions.ToString(0);
                    mciSendString(ref messOne, ref messTwo, 0, 0);
                }

                messOne = "play " + sAlias;
                messTwo = Conversions.ToString(0);
                mciSendString(ref messOne, ref messTwo, 0, 0);
            }

            loopSound = false;
            loopingSound = loopSound;
        }

        /// <summary>
        /// Starts playback exactly like play, but marks the sound as looping so that loopTick
        /// restarts it near the end.
        /// </summary>
        public void playLooping(System.Boolean bFromBeginning = true)
        {
            if (!bWorking) return;

            if (bUseNaudio2)
            {
                nPlayer.play(bFromBeginning);
            }
            else
            {
                String messOne;
                String messTwo;
                if (bFromBeginning)
                {
                    messOne = "seek " + sAlias + " to start";
                    messTwo = Conversions.ToString(0);
                    mciSendString(ref messOne, ref messTwo, 0, 0);
                }

                messOne = "play " + sAlias;
                messTwo = Conversions.ToString(0);
                mciSendString(ref messOne, ref messTwo, 0, 0);
            }

            loopSound = true;
            loopingSound = loopSound;
        }

        public int getLength()
        {
            if (!bWorking) return 0;

            if (bUseNaudio2)
            {
                return nPlayer.length;
            }
            else
            {
                String messOne;
                String messTwo;

                try
                {
                    // MCI writes the reply into the space-filled buffer, so the value is trimmed
                    // before parsing; a reply that does not parse gives 0.
                    messOne = Strings.Space(128);
                    messTwo = "status " + sAlias + " length";
                    mciSendString(ref messTwo, ref messOne, 255, 0);
                    return int.Parse(messOne.Trim());
                }
                catch (System.Exception ex)
                {
                    return 0;
                }
            }
        }

        public int getPosition()
        {
            if (!bWorking) return 0;

            if (bUseNaudio2)
            {
                return nPlayer.getPosition();
            }
            else
            {
                String messOne;
                String messTwo;

                try
                {
                    positionBuffer = Strings.Space(128);
                    // Milliseconds are set as the time format before each position query so that
                    // the result can be compared against lenght in loopTick.
                    messOne = "set " + sAlias + " time format milliseconds";
                    messTwo = Conversions.ToString(0);
                    mciSendString(ref messOne, ref messTwo, 0, 0);
                    messTwo = "status " + sAlias + " position";
                    mciSendString(ref messTwo, ref positionBuffer, 128, 0);
                    return int.Parse(positionBuffer.Trim());
                }
                catch (System.Exception ex)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Meant to be called every frame. For example, with lenght 5000 and position 4990, 4990 -
        /// 5000 = -10 is greater than -15, so the sound restarts from the start.
        /// </summary>
        public void loopTick()
        {
            if (!bWorking) return;

            if (loopingSound)
            {
                if (getPosition() - lenght > -15) playLooping();
            }
        }

        public void stopSound()
        {
            if (!bWorking) return;

            loopSound = false;
            loopingSound = loopSound;

            if (bUseNaudio2)
            {
                nPlayer.stopPlay();
            }
            else
            {
                String mess = "stop " + sAlias;
                String mess2 = Conversions.ToString(0);
                mciSendString(ref mess, ref mess2, 0, 0);
            }
        }

        /// <summary>
        /// Clears only loopingSound, so a paused sound does not get restarted by loopTick, while
        /// resumeSound can still bring looping back.
        /// </summary>
        public void pauseSound()
        {
            if (!bWorking) return;

            if (bUseNaudio2)
            {
                nPlayer.pausePlay();
            }
            else
            {
                String mess = "pause " + sAlias;
                String mess2 = Conversions.ToString(0);
                mciSendString(ref mess, ref mess2, 0, 0);
            }

            loopingSound = false;
        }
        public void resumeSound()
        {
            if (!bWorking) return;

            if (bUseNaudio2)
            {
                nPlayer.play(false);
            }
            else
            {
                String messOne = "resume " + sAlias;
                String messTwo = Conversions.ToString(0);
                mciSendString(ref messOne, ref messTwo, 0, 0);
            }

            loopingSound = loopSound;
        }

        public void seek(int iPosition)
        {
            if (!bWorking) return;

            if (bUseNaudio2)
            {
                nPlayer.seek(iPosition);
            }
            else
            {
                String messOne = "seek " + sAlias + " to " + Conversions.ToString(iPosition);
                String messTwo = Conversions.ToString(0);
                mciSendString(ref messOne, ref messTwo, 0, 0);
            }
        }

        /// <summary>
        /// On the MCI path, closing the alias also frees its name in NIBSoundAliasList so it can be
        /// reused. The NAudio path disposes its player instead.
        /// </summary>
        public void delete()
        {
            if (!bWorking) return;

            if (!bUseNaudio2)
            {
                String messOne = "close " + sAlias;
                String messTwo = Conversions.ToString(0);
                mciSendString(ref messOne, ref messTwo, 0, 0);

                THelper.NIBSoundAliasList.Remove(sAlias);
            }
            else
            {
                nPlayer.dispose();
            }

            loopingSound = false;
            loopSound = false;
        }
    }

    /// <summary>
    /// Loops a track by alternating two players. Shortly before the current one ends, the other
    /// starts from the beginning while the old one plays out its tail.
    /// </summary>
    public class TSmoothSoundChange
    {
        NIBSoundPlayer playerOne;
        NIBSoundPlayer playerTwo;

        public NIBSoundPlayer actualPlayer;
        public NIBSoundPlayer oldPlayer;

        bool bUsingPlayerOne = true;
        public bool looping = false;

        /// <summary>
        /// timeChange is the lead in milliseconds. With lenght 8000 and the default of 15, the swap
        /// happens once the position passes 7985, and the new actualPlayer starts from the start.
        /// </summary>
        public void loopTick(short timeChange = 15)
        {
            if (looping)
            {
                if (actualPlayer.getPosition() > actualPlayer.lenght - timeChange)
                {
                    switchPlayer();
                    actualPlayer.play();
                }
            }
        }

        /// <summary>
        /// Only actualPlayer is started here; the second player first comes in through loopTick.
        /// </summary>
        public void playLooping(short seekPos = 0)
        {
            actualPlayer.seek(seekPos);
            actualPlayer.play(false);
            looping = true;
        }

        /// <summary>
        /// Both players are rewound and stopped, so a later playLooping starts cleanly from
        /// seekPos.
        /// </summary>
        public void stopAll()
        {
            actualPlayer.seek(0);
            actualPlayer.stopSound();

            oldPlayer.seek(0);
            oldPlayer.stopSound();

            looping = false;
        }

        /// <summary>
        /// Swaps actualPlayer and oldPlayer and flips bUsingPlayerOne, so each call alternates the
        /// two players.
        /// </summary>
        public void switchPlayer()
        {
            if (bUsingPlayerOne)
            {
                actualPlayer = playerTwo;
                oldPlayer = playerOne;
            }
            else
            {
                actualPlayer = playerOne;
                oldPlayer = playerTwo;
            }

            bUsingPlayerOne = !bUsingPlayerOne;
        }

        public TSmoothSoundChange(String sFile1, String sFile2, String sAlias1, String sAlias2)
        {
            // An empty second file reuses the first file, opened again under the second alias.
            if (Operators.CompareString(sFile2, "", false) == 0) sFile2 = sFile1;

            this.playerOne = new NIBSoundPlayer(sFile1, sAlias1);
            this.playerTwo = new NIBSoundPlayer(sFile2, sAlias2);

            // Setting the flag to false before switchPlayer makes playerOne the actualPlayer and
            // playerTwo the oldPlayer from the start.
            bUsingPlayerOne = false;

            switchPlayer();
        }
    }
    /// <summary>
    /// Tracks an entity knocked away by a hit. Each tick pushes it along flightDir and plays impact
    /// effects at the start; bDone is set to (Bone)(-1) once the window has ended.
    /// </summary>
    public class TVictim
    {
        public Entity victim;
        public DateTime timerHit;
        public Vector3 flightDir;
        public double hitForceCoef = 1;
        public Bone bDone;
        /// <summary>
        /// A value of -1 means tick chooses a speed from the entity kind: 7 for peds, 5 for
        /// vehicles, 15 for objects.
        /// </summary>
        public double desiredSpeed = -1;
        public bool bPlayVehCrashSound = true;
        public bool bPlayPedMeshSound = true;

        public bool bCalcMass = true;
        private double massCoef = 1;
        private bool bIniMassCalc = true;

        private bool initialSpin = true;

        public TVictim(Entity pVictim)
        {
            this.victim = null;
            victim = pVictim;
            this.bDone = Bone.SKEL_ROOT;
            timerHit = Microsoft.VisualBasic.DateAndTime.Now;
        }

        /// <summary>
        /// The force is applied only while the current speed is below the target speed. For
        /// example, a vehicle with flightDir length 1, hitForceCoef 1 and massCoef 0.5 stops being
        /// pushed once its speed reaches 5 × 0.5 = 2.5.
        /// </summary>
        public void tick()
        {
            try
            {
                if (bCalcMass)
                {
                    try
                    {
                        // The mass factor is looked up only once per victim; a failure falls back
                        // to 1.
                        if (bIniMassCalc)
                        {
                            bIniMassCalc = false;
                            massCoef = Conversions.ToDouble(THelper.getMassCoef(victim));
                        }
                    }
                    catch (Exception ex)
                    {
                        massCoef = 1;
                    }
                }

                double desiredSpeed = this.desiredSpeed;
                if (desiredSpeed == -1)
                {
                    desiredSpeed = 7;
                    if (THelper.isVehicle(victim)) desiredSpeed = 5;
                    else if (THelper.isObject(victim)) desiredSpeed = 15;
                }

                if (victim.Velocity.Length() < flightDir.Length() * desiredSpeed * hitForceCoef * massCoef)
                {
                    Vector3 vSpin = Vector3.Zero;
                    if (initialSpin) vSpin = Vector3.WorldNorth + Vector3.WorldEast;
                    victim.ApplyForce(flightDir * (float)desiredSpeed * (float)hitForceCoef * (float)massCoef, vSpin);
                }

                double timeMS = Microsoft.VisualBasic.DateAndTime.Now.Subtract(timerHit).TotalMilliseconds;

                // The time window stretches with timeCoef. At timeCoef 1.5 the push ends after 450
                // ms and the effects play during the first 75 ms.
                if (timeMS > 300 * THelper.timeCoef)
                {
                    this.bDone = (Bone)(-1);
                }
                else if (timeMS < 50 * THelper.timeCoef)
                {
                    // The sound and blood effects are triggered on every tick inside the early
                    // window, not just once.
                    if (THelper.isPed(victim))
                    {
                        if (bPlayPedMeshSound) THelper.playSoundFromEntity(-1, "Architect_Fall", victim, "FBI_HEIST_SOUNDSET");
                        THelper.ptfx_triggerOnPedBone(victim, 31086, "scr_finale2_blood_entry", "scr_finale2", Vector3.Zero, Vector3.Zero, 1.5);
                    }
                    else if (bPlayVehCrashSound) THelper.playSoundFromEntity(-1, "CRASH", victim, "PAPARAZZO_03A");
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a deleted entity, ends the victim by marking it done.
                this.bDone = (Bone)(-1);
            }
        }
    }

    public partial class THeavyCarEnemy
    {
        /// <summary>
        /// interval is refreshed by heavyCarsTick on each call and drives the one-second chase
        /// timer.
        /// </summary>
        public Entity target;
        public Vehicle veh;
        public int interval = 100;
        public Ped driver = null;
        public List<Ped> shooter;
        /// <summary>
        /// A single aim point is shared by every shooter in the car, and each shooter moves it in
        /// turn.
        /// </summary>
        private Vector3 shootPosEase;
        private List<bool> bResetShootPos;
        private Blip aBlip;
        private HeavyCarType type;
        private DateTime timerShootInterval;
        private short shootInterval = 450;
        private double aimFixCoef = 1;
        public bool bOk;
        private int timeCounter;
        private int vehWeaponHash;

        private static readonly VehicleSeat[] shooterSeats = { VehicleSeat.Passenger, VehicleSeat.LeftRear, VehicleSeat.RightRear };

        /// <summary>
        /// Spawns the car on the ground 50 units behind the target, with a driver, a shooter on
        /// each passenger seat and a blip, and registers it in heavyCarsList.
        /// </summary>
        public THeavyCarEnemy(Entity pTarget, HeavyCarType pType)
        {
            target = pTarget;
            type = pType;
            veh = World.CreateVehicle(type.ToString(), THelper.getGroundPos(target.Position - THelper.RotationToDirection(target.Rotation) * 50));
            driver = veh.CreatePedOnSeat(VehicleSeat.Driver, "s_m_y_swat_01");
            shooter = new List<Ped>();
            bResetShootPos = new List<bool>();
            foreach (VehicleSeat seat in shooterSeats)
            {
                shooter.Add(veh.CreatePedOnSeat(seat, "s_m_y_swat_01"));
                bResetShootPos.Add(true);
            }
            // The car's own weapon, e.g. VEHICLE_WEAPON_TURRET_INSURGENT.
            vehWeaponHash = THelper.getHashKey("VEHICLE_WEAPON_TURRET_" + type.ToString());
            aBlip = veh.AddBlip();
            timerShootInterval = DateAndTime.Now;
            THelper.heavyCarsList.Add(this);
            bOk = true;
        }

        /// <summary>
        /// Throws once the car, its driver or the target is gone or dead, so that heavyCarsTick
        /// finishes the car.
        /// </summary>
        public void tick()
        {
            if (!THelper.Exists(veh) || veh.IsDead || !THelper.Exists(driver) || driver.IsDead || !THelper.Exists(target) || target.IsDead)
                throw new Exception("Heavy car, driver or target lost");

            // The chase is given on the first tick and again every second.
            if (timeCounter == 0) GTA.Native.Function.Call(GTA.Native.Hash.TASK_VEHICLE_CHASE, driver, target);
            // With the default interval of 100, timeCounter runs 0, 100, … 900 and then wraps to
            // 0, so the chase task is issued every tenth tick.
            timeCounter += interval;
            if (timeCounter >= 1000) timeCounter = 0;

            // Everything after this point is throttled to once every shootInterval milliseconds,
            // 450 by default.
            if (DateAndTime.Now.Subtract(timerShootInterval).TotalMilliseconds < shootInterval) return;
            timerShootInterval = DateAndTime.Now;

            for (int i = 0; i < shooter.Count; i++)
            {
                if (!THelper.Exists(shooter[i]) || shooter[i].IsDead) continue;
                if (bResetShootPos[i])
                {
                    // A shooter's first aim starts at the car, arms the car's weapon and eases
                    // onto the target from there.
                    bResetShootPos[i] = false;
                    shootPosEase = veh.Position;
                    GTA.Native.Function.Call(GTA.Native.Hash.SET_CURRENT_PED_VEHICLE_WEAPON, shooter[i], vehWeaponHash);
                }
                // aimFixCoef 1 aims straight at the target; smaller values trail behind it.
                shootPosEase += (target.Position - shootPosEase) * (float)aimFixCoef;
                GTA.Native.Function.Call(GTA.Native.Hash.TASK_VEHICLE_SHOOT_AT_COORD, shooter[i], shootPosEase.X, shootPosEase.Y, shootPosEase.Z, 1.0);
            }
        }

        /// <summary>
        /// Removes the blip, sends the crew after the target on foot and leaves car and crew to
        /// the game.
        /// </summary>
        public void finish(string reason)
        {
            // Clearing bOk marks the car as finished; heavyCarsTick removes it from the list after
            // this returns.
            bOk = false;
            aBlip.Remove();
            // Uses the AdvancedRifle for the crew before their handles are released below.
            THelper.evadePassengers(veh, target, WeaponHash.AdvancedRifle);
            foreach (Entity e in shooter.Concat(new Entity[] { driver, veh }))
            {
                if (THelper.Exists(e)) e.MarkAsNoLongerNeeded();
            }
        }
    }

    /// <summary>
    /// A ped leaving a helicopter: once out, it gets a parachute and the task to land at
    /// landingPos; it leaves parachutePedList when it has landed, died or is gone.
    /// </summary>
    public class TParachutePed
    {
        public Ped ped;
        public Vector3 landingPos;
        private bool bTaskGiven = false;

        public TParachutePed(Ped pPed, Vector3 pLandingPos)
        {
            ped = pPed;
            landingPos = pLandingPos;
            THelper.parachutePedList.Add(this);
        }

        public void tick()
        {
            // A dead or missing ped removes itself from the list. That is why heavyCarsTick walks
            // the list backwards.
            if (!THelper.Exists(ped) || ped.IsDead)
            {
                THelper.parachutePedList.Remove(this);
            }
            else if (!bTaskGiven)
            {
                // Waits until the ped has left its vehicle before handing out the parachute and
                // the landing task.
                if (ped.IsInVehicle()) return;
                bTaskGiven = true;
                ped.Weapons.Give(WeaponHash.Parachute, 1, false, true);
                GTA.Native.Function.Call(GTA.Native.Hash.TASK_PARACHUTE_TO_TARGET, ped, landingPos.X, landingPos.Y, landingPos.Z);
            }
            else if (!ped.IsInAir)
            {
                THelper.parachutePedList.Remove(this);
            }
        }
    }
    /// <summary>
    /// Matches entities by game handle. An entry whose handle cannot be read is skipped rather than
    /// stopping the search.
    /// </summary>
    public static bool victimExists(List<TVictim> l, Entity ent)
    {
        foreach(TVictim i in l)
        {
            try
            {
                if (i.victim.Handle == ent.Handle) return true;
            }
            catch (System.Exception ex) { }
        }

        return false;
    }

    /// <summary>
    /// Returns 0.5 for the insurgent model. Otherwise the factor shrinks with the model's
    /// horizontal size: a 3 × 10 footprint gives length 10.44, half of that is 5.22, and 3 / 5.22 ≈
    /// 0.57; small models are capped at 1.
    /// </summary>
    public static object getMassCoef(Entity ent)
    {
        Model aModel = ent.Model;
        if (aModel.Hash == getHashKey("insurgent")) return 0.5;

        Vector3 dim = aModel.GetDimensions();
        dim.Z = 0;

        double coef = dim.Length() * 0.5;
        return Math.Min(1, 3/coef);
    }

    public static double getTimeCoef()
    {
        return THelper.timeCoef;
    }

    /// <summary>
    /// Sets the game time scale and stores timeCoef = 2 - newValue; for example, 0.5 gives 1.5.
    /// Timers that multiply by timeCoef therefore last longer in slow motion.
    /// </summary>
    public static void changeTimeStale(double newValue)
    {
        GTA.Game.TimeScale = (float)newValue;

        THelper.timeCoef = 2 - newValue;
        THelper.bRestoreTimeScale = true;
    }

    /// <summary>
    /// Resets to normal speed only if changeTimeStale has been called since the last restore, so it
    /// is cheap to call every frame.
    /// </summary>
    public static void restoreTimeScale()
    {
        if (THelper.bRestoreTimeScale)
        {
            changeTimeStale(1);
            THelper.bRestoreTimeScale = false;
        }
    }

    public static void damagePed(Ped p, int damage, int type = 1)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.APPLY_DAMAGE_TO_PED, p, damage, type);
    }

    /// <summary>
    /// Applies the time-cycle modifier first and then its strength, which defaults to full strength
    /// 1.
    /// </summary>
    public static void changeTimeCycle(String timeCyc, double force = 1)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.SET_TIMECYCLE_MODIFIER, timeCyc);
        THelper.setTimeCycleForce(force);
    }

    public static void setTimeCycleForce(double force)
    {
        GTA.Native.Function.Call(GTA.Native.Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, force);
    }

    public static void clearTimeCycle()
    {
        GTA.Native.Function.Call(GTA.Native.Hash.CLEAR_TIMECYCLE_MODIFIER);
    }

    /// <summary>
    /// Polls every control index from 0 to 338. The first press found in a call empties the list,
    /// so the overlay lists only the controls pressed in the most recent frame that had any
    /// presses. Each entry is stamped with the current time, and the list is capped at 24 entries.
    /// </summary>
    public static void showButtonPressed()
    {
        bool bClearList = true;

        for (short i = 0; i <= 338; i++)
        {
            if (THelper.isButtonJustPressed((THelper.controls)i))
            {
                if (bClearList)
                {
                    buttonPressedList.Clear();
                    bClearList = false;
                }

                String key = getControlName(i) + " - " + "" + Conversions.ToString(DateAndTime.Now.Hour) + ":" + Conversions.ToString(DateAndTime.Now.Minute) + ":" + Conversions.ToString(DateAndTime.Now.Second);

                // The time stamp has one-second resolution, so the same control is listed once per
                // second.
                if (!buttonPressedList.Contains(key)) buttonPressedList.Add(key);
                if (buttonPressedList.Count > 24) buttonPressedList.RemoveAt(0);
            }
        }

        TMenu.drawRect(0.128, 0.35, 0.16, 0.6, Color.FromArgb(200, 0, 0, 0));

        double fPos = 0.05;
        Color wht = Color.White;

        foreach (String s in buttonPressedList)
        {
            TMenu.drawText(s, 0.05, fPos, wht, false, true, 0.3, 0);
            fPos += 0.025;
        }
    }

    /// <summary>
    /// Runs only when pTimeCounter is a multiple of 1000. At or above minWantedLevel, it arms up to
    /// maxCops cops or SWAT within 35 units, each with an RPG or a homing launcher at even odds.
    /// </summary>
    public static void copsWithRPGTick(int pTimeCounter, short minWantedLevel, short maxCops)
    {
        try
        {
            if (pTimeCounter % 1000 == 0)
            {
                if (!(GTA.Game.Player.WantedLevel < minWantedLevel) && copsWithRPG.Count < maxCops)
                {
                    Ped[] nPeds = World.GetNearbyPeds(GTA.Game.Player.Character, 35);
                    THelper.checkRandom();

                    for (int i = 0; i < nPeds.Length; i++)
                    {
                        Ped p = nPeds[i];
                        try
                        {
                            if (copsWithRPG.Count < maxCops && !copsWithRPG.Contains(p) && THelper.Exists(p) && (THelper.GetPedType(p) == THelper.pedType.Cop || THelper.GetPedType(p) == THelper.pedType.SWAT))
                            {
                                if (THelper.TRandom.NextDouble() < 0.5)
                                {
                                    p.Weapons.Give(WeaponHash.RPG, 100, true, true);
                                    p.Weapons.Select(p.Weapons[WeaponHash.RPG]);
                                }
                                else
                                {
                                    p.Weapons.Give(WeaponHash.HomingLauncher, 100, true, true);
                                    p.Weapons.Select(p.Weapons[WeaponHash.HomingLauncher]);
                                }

                                p.Accuracy = 90;
                                copsWithRPG.Add(p);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

                // Dead or vanished cops are pruned on every one-second pass, whatever the wanted
                // level, which frees their slots for new cops. The loop runs backwards so that
                // RemoveAt does not skip entries.
                for (short k = (short)(copsWithRPG.Count - 1); k >= 0; k = (short)(k - 1))
                {
                    try
                    {
                        if (!THelper.Exists(copsWithRPG[k]) || copsWithRPG[k].IsDead) copsWithRPG.RemoveAt(k);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        catch (System.Exception ex)
        {

        }
    }

    public static List<THeavyCarEnemy> getHeavyCarsList()
    {
        return THelper.heavyCarsList;
    }

    /// <summary>
    /// The constructor registers the car in heavyCarsList. If spawning fails, the car is dropped
    /// silently.
    /// </summary>
    public static void dispatchHeavyCar(Entity pTarget, HeavyCarType pType)
    {
        try
        {
            new THeavyCarEnemy(pTarget, pType);
        }
        catch (System.Exception ex)
        {
  
        }
    }

    /// <summary>
    /// Walks both lists backwards, because entries are removed while iterating. A heavy car whose
    /// tick throws is finished and removed; parachute peds remove themselves, and their errors are
    /// ignored.
    /// </summary>
    public static void heavyCarsTick(object pInterval)
    {
        for (short k = (short)(THelper.heavyCarsList.Count - 1); k >= 0; k = (short)(k - 1))
        {
            try
            {
                THelper.heavyCarsList[k].interval = Conversions.ToInteger(pInterval);
                THelper.heavyCarsList[k].tick();
            }
            catch (System.Exception ex)
            {
                THelper.heavyCarsList[k].finish(ex.Message);
                THelper.heavyCarsList.RemoveAt(k);
            }
        }

        for (short k2 = (short)(THelper.parachutePedList.Count - 1); k2 >= 0; k2 = (short)(k2 - 1))
        {
            try
            {
                THelper.parachutePedList[k2].tick();
            }
            catch (System.Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Checks seats -1 (the driver) through 8. Each living occupant gets a task sequence to leave
    /// the vehicle and then fight targetEntity when it exists. In a helicopter, the occupant is
    /// also registered as a parachute ped aiming for the ground 50 units ahead and 2 units up.
    /// </summary>
    public static void evadePassengers(Vehicle veh, Entity targetEntity, WeaponHash weaponToUse)
    {
        if (!THelper.Exists(veh)) return;
        Ped p = null;
        for (short i = -1; i <= 8; i = (short)(i + 1))
        {
            p = veh.GetPedOnSeat((VehicleSeat)i);
            if (THelper.Exists(p) && p.IsAlive)
            {
                p.Task.ClearAll();

                OutputArgument arg = new OutputArgument();
                p.Task.ClearAll();
                GTA.Native.Function.Call(GTA.Native.Hash.OPEN_SEQUENCE_TASK, arg);
                int sequence = arg.GetResult<Int32>();
                // Inside an open sequence, ped argument 0 addresses whichever ped later performs
                // the sequence.
                GTA.Native.Function.Call(GTA.Native.Hash.TASK_LEAVE_VEHICLE, 0, veh, 4096);

                p.CanRagdoll = true;
                // A weaponToUse of 0 skips handing out a weapon.
                if (weaponToUse != 0)
                {
                    p.Weapons.Give(weaponToUse, 1000, true, true);
                }

                if (veh.Model.IsHelicopter)
                {
                    Vector3 heliEvadePos = THelper.getGroundPos(p.Position + THelper.RotationToDirection(p.Rotation) * 50) + Vector3.WorldUp * 2;
                    new TParachutePed(p, heliEvadePos);
                }

                if (THelper.Exists(targetEntity))
                {
                    GTA.Native.Function.Call(GTA.Native.Hash.TASK_COMBAT_PED, 0, targetEntity, 0, 16);
                }

                GTA.Native.Function.Call(GTA.Native.Hash.CLOSE_SEQUENCE_TASK, sequence);
                GTA.Native.Function.Call(GTA.Native.Hash.TASK_PERFORM_SEQUENCE, p, sequence);
                // The ped keeps its copy; clearing frees the sequence's slot in the game's pool.
                GTA.Native.Function.Call(GTA.Native.Hash.CLEAR_SEQUENCE_TASK, arg);
            }
        }
    }

    /// <summary>
    /// Keeps a running average of the frame rate that moves 10% toward the current value on each
    /// call; for example, 60 followed by a 30 FPS frame gives 57. Returns fpsBase divided by that
    /// average.
    /// </summary>
    public static double getFPSCoef()
    {
        avgFPS += (GTA.Game.FPS - avgFPS) * 0.1;

        return fpsBase / avgFPS;
    }

    public static void clearPerformanceCheck()
    {
        timerPerformanceCheck = DateAndTime.Now;
        performanceCheckPos = 0;
    }

    public static void resetPerformanceCheck()
    {
        clearPerformanceCheck();
        performanceCheckList.Clear();
    }

    /// <summary>
    /// Records the time since the last checkpoint under the next slot. Each slot keeps the largest
    /// value seen across frames, and bClearTimer false lets the next checkpoint measure from the
    /// same start.
    /// </summary>
    public static void addPerformanceCheck(bool bClearTimer = true)
    {
        double lastTime = DateAndTime.Now.Subtract(timerPerformanceCheck).TotalMilliseconds;

        if (bClearTimer) timerPerformanceCheck = DateAndTime.Now;

        if (performanceCheckList.Count < performanceCheckPos + 1) performanceCheckList.Add(lastTime);
        else
        {
            if (performanceCheckList[performanceCheckPos] < lastTime) performanceCheckList[performanceCheckPos] = lastTime;
        }
        performanceCheckPos = performanceCheckPos + 1;
    }

    /// <summary>
    /// Draws one line per checkpoint slot and then resets the slot position, so the next frame's
    /// checkpoints fill the same slots again.
    /// </summary>
    public static void performanceCheckShowInfo()
    {
        double fPos = 0.1;

        System.Drawing.Color wht = System.Drawing.Color.White;

        foreach (double d in performanceCheckList)
        {
            TMenu.drawText(Conversions.ToString(d), 0.9, fPos, wht, false, true, 0.3, 0);
            fPos += .02;
        }

        performanceCheckPos = 0;
    }
}
