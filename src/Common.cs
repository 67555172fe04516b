/*
 * Holds the game's shared constants and lookup tables: counts, per-tank stat and price tables,
 * asset paths, object tags, layer and scene indices, and display text. It also has a few static
 * helpers built on them. Many tables are read by index in step with one another, and several keep
 * an empty or -1 entry at index 0, so every table that shares an index must be edited together.
 * The helpers map scene indices to names and map numbers, and turn a tank number and upgrade level
 * into a flat index into the tank name tables. They also derive star ratings from the win counts
 * kept in GameManager and format a second count as an HH:MM:SS string.
 */
using UnityEngine;

/// <summary>
/// Contains the common information for in application, including link structure, name, path, enum.
/// </summary>
public class Common
{
    /// <summary>
    /// This is specified number car per match in All, MapDock, MapDesert, MapForest
    /// </summary>
    public const int numberOfCarPerMatch = 5;
    /// <summary>
    /// This is specified number car per multimatch
    /// </summary>
    public const int numberOfCarPerMatchMulti = 5;
    /// <summary>
    /// Five tank types. The per-type tables below (stats, prices, gadgets, skill descriptions,
    /// token flags) each hold five data rows, and the helpers at the end accept tank numbers 1 to 5
    /// and return 0 for anything else.
    /// </summary>
    public const int numberTypeCar = 5;
    public const int serializeSendRate = 10;
    /// <summary>
    /// The value of textures of truck when it is damaged
    /// </summary>
    public static string[] destroyedTexturesPath = { string.Empty, "Textures/Destroyed/BG-26_Destroy", "Textures/Destroyed/LZ-25_destroy", "Textures/Destroyed/AT-11_destroy", "Textures/Destroyed/AP5_destroy", "Textures/Destroyed/FT4_destroy" };
    /// <summary>
    /// The value of label during the game
    /// </summary>
    public static string[] difficulty = { "EASY", "NORMAL", "HARD", "INSANE" };
    /// <summary>
    /// The value of impact ground prefab path
    /// </summary>
    public static string impactGroundPrefab = "Prefabs/Effects/ImpactGround";
    /// <summary>
    /// The value of torque of car which is accelerated when it is steering by button
    /// </summary>
    public static int[] turnValueButton = { 15000, 20000 };
    /// <summary>
    /// The value of torque of car which is accelerated when it is steering by phone's accelerometer
    /// </summary>
    public static int[] turnValueAccelation = { 9000, 15000 };
    /// <summary>
    /// Six maps. lapNosByMap and mapFBNames hold six entries each, and GetStarOfGrandprix sums win
    /// counts and stars over map indices 0 to 5.
    /// </summary>
    public const int numberOfMap = 6;
    /// <summary>
    /// The value of profit in eating 
    /// </summary>
    public const int moneyItemValue = 2;
    public const int pumkinItemValue = 1;
    /// <summary>
    /// The name of player's effect
    /// </summary>
    public static string[] ailmentNames = { string.Empty, "LostControl", "Burn", "Ministun", "Freeze", "SpeedBoost", "SpeedReduction", "Slip", "ReserveControl", "Around" };
    /// <summary>
    /// The value of label in choosing map scene
    /// </summary>
    public static string[] LabelTypeControl = { "Button", "Accelation", "Touch Left Right" };
    /// <summary>
    /// The value of modifier box prefab path
    /// </summary>
    public static string modifierBoxPrefab = "Prefabs/ModifierBox";
    /// <summary>
    /// Row 0 is empty and rows 1 to 5 hold five flags each, the same shape as tankGadgetsPrefab and
    /// tankSkillDescriptions. Reading index 0, or a flag index past 4, throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static bool[][] requireTokensToBuy = new bool[][]
    {
        new bool[]{},
        new bool[]{false, true, true, false, true},
        new bool[]{false, false, false, true, true},
        new bool[]{false, true, false, true, false},
        new bool[]{false, false, true, true, false},
        new bool[]{false, true, true, false, false}
    };
    /// <summary>
    /// The value text of name of tanks
    /// </summary>
    public static string[] tankNames = { string.Empty,
                                         "Grizzly Bear 26", "Grizzly Bear 36", "Grizzly Bear 66", "Bear Fortress", "Mother Bear",
                                         "Laser Tank 25", "Laser Tank 35", "Laser Tank 55", "Laser Tank Fortified", "Laser Castle",
                                         "Apocalypse 11", "Apocalypse 22", "Apocalypse Boosted", "Apocalypse Ultra", 
                                         "Panza 01", "Panza 03", "Panza Boosted", "Panza Ultimate",
                                         "Freeze Tank 02", "Freeze Tank 04", "Freeze tank INFINITY",
                                         "GB Transform", "Heli Transform"};

    /// <summary>
    /// Must stay the same length and order as tankNames. GetFlexibleTankName indexes both tables
    /// with the same value, and only the embedded line breaks differ. The entry for a tank sits at
    /// GetTankIndex plus one because of the empty first entry.
    /// </summary>
    public static string[] tankNamesFlexible = { string.Empty,
                                         "Grizzly\nBear 26", "Grizzly\nBear 36", "Grizzly\nBear 66", "Bear\nFortress", "Mother\nBear",
                                         "Laser\nTank 25", "Laser\nTank 35", "Laser\nTank 55", "Laser Tank\nFortified", "Laser\nCastle",
                                         "Apocalypse\n11", "Apocalypse\n22", "Apocalypse\nBoosted", "Apocalypse\nUltra", 
                                         "Panza 01", "Panza 03", "Panza\nBoosted", "Panza\nUltimate",
                                         "Freeze\nTank 02", "Freeze\nTank 04", "Freeze\ntank INFINITY",
                                         "GB Transform", "Heli Transform"};
    /// <summary>
    /// The  path of tank gadgets, some tank only has one gadget instead of five
    /// </summary>
    public static string[][] tankGadgetsPrefab = new string[][] 
    {
        new string[]{},
        new string[]{string.Empty, "Prefabs/TankGadgets/Tank0101ShieldNitro", "Prefabs/TankGadgets/Tank0102FlyingNitro", "Prefabs/TankGadgets/Tank0103DropShovel", "Prefabs/TankGadgets/Tank0104ShieldGun"},
        new string[]{string.Empty, "Prefabs/TankGadgets/Tank0201Shield",  "Prefabs/TankGadgets/Tank0202Shield", "Prefabs/TankGadgets/Tank0203ChargeShield", "Prefabs/TankGadgets/Tank0204Saw"},
        new string[]{string.Empty, "Prefabs/TankGadgets/Tank0301Nitro",  "Prefabs/TankGadgets/Tank0302GlobalShield", "Prefabs/TankGadgets/Tank0303GlobalNitro", string.Empty},
        new string[]{string.Empty, "Prefabs/TankGadgets/Tank0401ShieldGun",  "Prefabs/TankGadgets/Tank0402Saw", "Prefabs/TankGadgets/Tank0403ShieldNitro", string.Empty},
        new string[]{string.Empty, "Prefabs/TankGadgets/Tank0501GlobalShield",  "Prefabs/TankGadgets/Tank0502RocketShield", string.Empty, string.Empty}
    };
    /// <summary>
    /// The value text of skill's descriptions of tanks
    /// </summary>
    public static string[][] tankSkillDescriptions = new string[][]
    {
        new string[]{ },
        //Bear descriptions
        new string[]
        {
            "GB 26:\n- Grizzly Bears have great survival ability and can last longer than any others. Although the bears are quite hard to control.",
            "GB 36:\n- Auto load Nitro every 30 seconds.\n \n- Reflect projectile shield, cooldown 30 seconds.",
            "GB 66:\n- Enable auto flying function when using Nitro.\n \n- Auto activate global shield for 5 seconds. Global shield can be activated 5 times.",
            "GB 86:\n- Head spike converts enemy's drop item to Bear Fortress's Modifier.\n \n- Auto regen 2 HP per 10 seconds.",
            "GB 96:\n- Replace machine gun with flamethrower, flamethrower has higher damage.\n \n- All mighty shield, cooldown 30 seconds."
        },

        //Laser Tanks descriptions
        new string[]
        {
            "LZ 25\n- Laser Tanks are great overall, the most balanced tanks of them all. Their weapon can't interrupt other tanks routine but it can wipe them out pretty fast.",
            "LZ 35\n- Back shield disable all projectile that target Laser Tank 35's back.",
            "LZ 55\n- Ignore freeze, stun, lost control forever.",
            "LZ 75\n- Disable Freeze Tank's homing and global, cooldown 60 seconds.\n \n- Head butt cause target tank lost control for 3 seconds.",
            "LZ 95\n- Head saw line instant kills an enemy when charge, cooldown 60 seconds. Fully healed after killed an enemy with that module."
        },

        //Apocalypse Tanks descriptions
        new string[]
        {
            "AT 11\n- Apocalypse Tanks have a large arsenal, even their normal weapon can shoot out 4 each time. Most of their weapons aim to blow up a crowd so you should use these to blow up the party.",
            "AT 22\n- Change drop barrel to 5 rolling bomb that cause equal damage to one barrel.",
            "AT 33\n- All mighty shield for 5 seconds, Cooldown 30 seconds.",
            "AT 55\n- All mighty shield for 5 seconds, Cooldown 45 seconds.\n \n- Auto load Nitro every 30 seconds.",
            string.Empty
        },
        //Panza Tanks descriptions
        new string[]
        {
            "AP 1\n- Panza series are pretty old fashioned tanks and their weapon made for sure kills. How could other tanks behave normally they after take 2 rocket in their faces?",
            "AP 3\n- Disable drop items module, cooldown 40 seconds.\n \n- Has 50% to replace machine gun with flamethrower, flamethrower has higher damage.",
            "AP 5\n- Head double saw inflicts damage equal to 50% of enemy max Hit Points.",
            "AP 7\n- Back spike inflicts damage equal to 50% of enemy max Hit Points.\n \n- Enable auto flying function when using Nitro.",
            string.Empty
        },
        //Freeze Tanks descriptions
        new string[]
        {
            "FT 2\n- Freeze Tanks freeze everyone once in awhile. They are more like armored sport cars than a tank with the great combo of acceleration and handling. Sport cars die fast though.",
            "FT 4\n- Disable global projectiles 2 times.",
            "FT 6\n- Shield disable laser global, Apocalypse Tank\'s Homing and global, cooldown 30 seconds.",
			"GB 106\nTank GB is able to transform in 20 seconds. It has an advantage of crushing its enemy on-the-go, uninterrupted shooting while transforming. More impressively, Tank GB provides Drop, Holing and Global Bullet which hit rivals harder.",
			"GB 116\nHelicopter can bear heavily on its enemy while running due to transformation into a steel ball. Besides, other rivals can be thrown in the air whenever it attacks with fire button."	
		}
    };
    public const float maxFreeApperTime = 5f;

    /// <summary>
    /// The required time, health, attack, acceleration, handling, unlock price value of all tank
    /// </summary>
    public static float[][] timeForStarOfMaps = new float[][] {
            new float[] { 120, 140, 150 },
    		new float[] { 120, 140, 150 },
    		new float[] { 120, 140, 150 },
    		new float[] { 120, 140, 150 },
    		new float[] { 120, 140, 150 },
    		new float[] { 150, 170, 180 },
    		new float[] { 120, 140, 150 }
    };
    /// <summary>
    /// The stat tables HealthCars, AttackCars, AccelCars and HandlingCars are each five rows of
    /// five values. Unlike the tables with an empty first row, their data starts at row 0. Keep all
    /// four the same shape so a single row and column pair reads matching stats from each.
    /// </summary>
    public static int[][] HealthCars = new int[][] {
            new int[] { 80, 90, 85, 95, 100 },
            new int[] { 75, 80, 75, 85, 85 },
            new int[] { 50, 50, 50, 50, 50 },
            new int[] { 60, 60, 70, 70, 70 }, 
            new int[] { 50, 55, 60, 65, 70 }
    };
    /// <summary>
    /// Five rows of five attack values, laid out like HealthCars. Row 0 holds data.
    /// </summary>
    public static int[][] AttackCars = new int[][] {
            new int[] { 40, 40, 50, 40, 50 },
            new int[] { 55, 55, 60, 55, 60 },
            new int[] { 60, 70, 70, 70, 70 }, 
            new int[] { 40, 50, 40, 70, 60 }, 
            new int[] { 70, 80, 90, 90, 90 }
    };
    /// <summary>
    /// Acceleration values in the same five-by-five layout. Most rows repeat one value across all
    /// five columns.
    /// </summary>
    public static int[][] AccelCars = new int[][] {
            new int[] { 56, 56, 56, 56, 56 },
            new int[] { 72, 72, 72, 72, 72 },
            new int[] { 67, 67, 67, 67, 67 }, 
            new int[] { 63, 63, 63, 63, 80 }, 
            new int[] { 83, 83, 83, 100, 90 }
    };
    /// <summary>
    /// Handling values, again five rows of five, with data starting at row 0 like the other stat
    /// tables.
    /// </summary>
    public static int[][] HandlingCars = new int[][] {
            new int[] { 46, 46, 46, 46, 46 },
            new int[] { 83, 85, 85, 85, 85 },
            new int[] { 57, 60, 65, 77, 77 }, 
            new int[] { 75, 75, 75, 75, 50 },
            new int[] { 80, 80, 80, 46, 50 }
    };
    /// <summary>
    /// Read alongside UnlockPricesScrew. In every cell of both tables, at most one of the two holds
    /// a nonzero price, and column 0 is zero in both for every row.
    /// </summary>
    public static int[][] UnlockPricesGold = new int[][] {
            new int[] { 0, 2000, 0, 0, 0 },
            new int[] { 0, 4000, 10000, 0, 0 }, 
            new int[] { 0, 3000, 10000, 0, 0 },
            new int[] { 0, 4000, 0, 0, 0, 0 },
            new int[] { 0, 5000, 0, 0, 0 }
    };
    /// <summary>
    /// Screw prices in the same row and column positions as UnlockPricesGold. Column 1 is zero in
    /// every row here, while every row of the gold table has a price in column 1.
    /// </summary>
    public static int[][] UnlockPricesScrew = new int[][] {    
            new int[] { 0, 0, 499, 1499, 2499 },
            new int[] { 0, 0, 0, 499, 1499 },
            new int[] { 0, 0, 0, 1499, 0 },
            new int[] { 0, 0, 499, 1499, 0 },
            new int[] { 0, 0, 2499, 3499, 3499 }
    };
    /// <summary>
    /// The number of lap of maps grandprix
    /// </summary>
    public static int[] lapNosByMap = new int[] { 3, 4, 4, 3, 3, 3 };
    /// <summary>
    /// The number of gold win to buy item in some scene
    /// </summary>
    public static int[] GoldWinBonus = new int[] { 300, 100, 50, 0, 0 };
    public static int[] transformer = new int[] { 504, 505 };
    /// <summary>
    /// The required number of win time to unlock the star to complete map
    /// </summary>
    public static int[] StarOnWinOfMap = new int[] { 5, 5, 5, 5, 5, 5, 5, 5 };
    /// <summary>
    /// The path to scene prefabs
    /// </summary>
    public static string gameModelPrefab = "Prefabs/GameModel";
    public static string audioSourcePrefabPath = "Prefabs/AudioSource";

    /// <summary>
    /// The path to cash prefabs
    /// </summary>
    public static string moneyGroupPrefab = "Prefabs/MoneyGroup";
    /// <summary>
    /// The pickup prefab paths, like the other path strings here, start with Prefabs/ and carry no
    /// file extension.
    /// </summary>
    public static string pickupGoldPrefab = "Prefabs/PickupGold";
    public static string pickupGoldHitPrefab = "Prefabs/PickupGoldHit";
    public static string pickupPumkinPrefab = "Prefabs/PickupPumkin";

    /// <summary>
    /// The path to containing information in scene
    /// </summary>
    public static string lockingSymbol = "Prefabs/lockSymbol";
    /// <summary>
    /// The path to ammo prefabs
    /// </summary>
    public static string bigLandMinePrefab = "Prefabs/Ammunitions/BigLandMine";
    /// <summary>
    /// Ammunition paths. Each 102 variant sits beside a base path with the same prefix, so code
    /// that chooses between them must pick the field by name.
    /// </summary>
    public static string bigLandMine102Prefab = "Prefabs/Ammunitions/BigLandMine102";
    public static string cannonBallPrefab = "Prefabs/Ammunitions/CannonBall";
    public static string boomAirPlanePrefab = "Prefabs/Ammunitions/BoomAirPlane";
    public static string laserPrefab = "Prefabs/Ammunitions/Laser";
    public static string rocketPrefab = "Prefabs/Ammunitions/Rocket";
    public static string iceBreathPrefab = "Prefabs/Ammunitions/IceBreath";
    public static string iceSheetPrefab = "Prefabs/Ammunitions/IceSheet";
    public static string iceSheet102Prefab = "Prefabs/Ammunitions/IceSheet102";
    public static string globalCannonBallPrefab = "Prefabs/Ammunitions/GlobalCannonBall";
    public static string globalHelicopterPrefab = "Prefabs/Ammunitions/GlobalHelicopter";
    public static string helicopterRocketPrefab = "Prefabs/Ammunitions/HelicopterRocket";
    public static string laserDropPrefab = "Prefabs/Ammunitions/LaserDrop";
    public static string laserDrop102Prefab = "Prefabs/Ammunitions/LaserDrop102";
    public static string laserHomingPrefab = "Prefabs/Ammunitions/LaserHoming";
    public static string jumpingBallPrefab = "Prefabs/Ammunitions/JumpingCannonBall";
    public static string jumpingMultiBallPrefab = "Prefabs/Ammunitions/JumpingMultiCannonBall";
    public static string fusesPrefab = "Prefabs/Ammunitions/Fuses";
    public static string snowBallPrefab = "Prefabs/Ammunitions/SnowBall";
    public static string weaponsBarrelPrefab = "Prefabs/Ammunitions/WeaponsBarrel";
    public static string weaponsBarrel102Prefab = "Prefabs/Ammunitions/WeaponsBarrel102";
    public static string rocketHomingPrefab = "Prefabs/Ammunitions/RocketHoming";
    public static string bigRocketPrefab = "Prefabs/Ammunitions/BigRocket";
    public static string rocketHomingSmallPrefab = "Prefabs/Ammunitions/RocketHomingSmall";
    public static string trapRocketPrefab = "Prefabs/Ammunitions/RocketTrap";
    public static string detectOfGunPrefab = "Prefabs/Ammunitions/DetectOfGun";
    public static string ammoGunPrefab = "Prefabs/Ammunitions/AmmoGun";
    public static string fireBreathPrefab = "Prefabs/Ammunitions/FireBreath";
    public static string rollingBombPrefab = "Prefabs/Ammunitions/RollingBomb";
    public static string detectorDropPrefab = "Prefabs/Ammunitions/DetectorDrop";
    public static string particleRocketPrefab = "Prefabs/Ammunitions/ParticleRocket";
    /// <summary>
    /// The path to ammo's effects prefabs
    /// </summary>
    public static string airplaneBombSignalPrefab = "Prefabs/Effects/AirplaneBombSignal";
    /// <summary>
    /// Effect paths. Several ModifierBoxHit prefabs differ only by the numeric suffix, so the field
    /// name, not the path, tells which hit effect a caller gets.
    /// </summary>
    public static string burnFxPrefab = "Prefabs/Effects/Burn";
    public static string clickSkillButtonPrefab = "Prefabs/Effects/effec_icon";
    public static string cyclonePrefab = "Prefabs/Effects/Cyclone";
    public static string dropBoxHitPrefab = "Prefabs/Effects/ModifierBoxHit_3";
    public static string dustTrailPrefab = "Prefabs/Effects/DustTrail";
    public static string dustTrailLongPrefab = "Prefabs/Effects/DustTrailLong";
    public static string energyChargePrefab = "Prefabs/Effects/EnergyCharge";
    public static string groundHitPrefab = "Prefabs/Effects/GroundHit";
    public static string gunSplashFXPrefab = "Prefabs/Effects/GunSplashFX";
    public static string hitByCannonBallPrefab = "Prefabs/Effects/CannonExplosion";
    public static string homingBoxHitPrefab = "Prefabs/Effects/ModifierBoxHit_4";
    public static string hugeExplosionPrefab = "Prefabs/Effects/HugeExplosion";
    public static string fakeBoxHitPrefab = "Prefabs/Effects/ModifierBoxHit_1";
    public static string freezePrefab = "Prefabs/Effects/Freeze";
    public static string globalBoxHitPrefab = "Prefabs/Effects/ModifierBoxHit_5";
    public static string globalColdPrefab = "Prefabs/Effects/GlobalCold";
    public static string iceBreathFxPrefab = "Prefabs/Effects/IceBreathFX";
    public static string laserBurnFxPrefab = "Prefabs/Effects/LaserBurn";
    public static string laserSignalFxPrefab = "Prefabs/Effects/LaserSignal";
    public static string missExplosionFxPrefab = "Prefabs/Effects/MissExplosion";
    public static string modifierBoxHitPrefab = "Prefabs/Effects/ModifierBoxHit_2";
    public static string oilSheetFxPrefab = "Prefabs/Effects/OilSheet";
    public static string reflectFxPrefab = "Prefabs/Effects/Reflect";
    public static string sandSplashFxPrefab = "Prefabs/Effects/SandSplash";
    public static string singleHelixBaseFxPrefab = "Prefabs/Effects/SingleHelixBase";
    public static string slowByIceFxPrefab = "Prefabs/Effects/SlowByIce";
    public static string snowBallExplodePrefab = "Prefabs/Effects/SnowBallExplode";
    public static string sparksFxPrefab = "Prefabs/Effects/Sparks";
    public static string splashDropWater = "Prefabs/Effects/SplashDropWater";
    /// <summary>
    /// Unlike the full paths around it, this one ends with a slash and serves as a folder prefix,
    /// so a tank prefab name must be appended to it before it is used.
    /// </summary>
    public static string tankPrefabPath = "Prefabs/Tanks/";
    public static string windHelixPrefabPath = "Prefabs/Effects/WindHelix";
    public static string reserveControlPrefab = "Prefabs/Effects/ReserveControl";
    public static string speedBoostFXPrefab = "Prefabs/Effects/SpeedBoostFX";
    public static string sparksGunPrefab = "Prefabs/Effects/SparksGun";
    public static string fireBreathFXPrefab = "Prefabs/Effects/FireBreathFX";
    public static string fireWorksFXPrefab = "Prefabs/Effects/FireWorks";
    public static string windRipplesFXPrefab = "Prefabs/Effects/WindRipples";
    public static string resetEffectPrefab = "Prefabs/Effects/ResetEffect";
    public static string hitEffectPrefab = "Prefabs/Effects/HitEffectMiniMap";

    /// <summary>
    /// The go tags are frequently used in game
    /// </summary>
    public const string carTag = "Car";
    /// <summary>
    /// Tag strings are compared exactly and are case-sensitive. Each must match a tag defined in
    /// the Unity project. waterSurface, robotLeg and ListEvent also hold tag names even though
    /// their field names lack the Tag suffix.
    /// </summary>
    public const string clubTag = "Club";
    public const string turretTag = "Turret";
    public const string wayPointTag = "WayPoint";
    public const string blockEventTag = "BlockEvent";
    public const string healPointTag = "Heal";
    public const string modifierBoxTag = "ModifierBox";
    public const string modifierBoxTexTag = "ModifierBoxTex";
    public const string modifierBoxSpringTag = "ModifierBoxSpringTex";
    public const string rocketTrapTag = "RocketTrap";
    public const string modifierBoxDetectorTag = "ModifierBoxDetector";
    public const string checkPointTag = "CheckPoint";
    public const string resetGridTag = "ResetGrid";
    public const string trackManagerTag = "TrackManager";
    public const string waterSurface = "WaterSurface";
    public const string droppingContainerTag = "DroppingContainer";
    public const string oilBarrelTag = "OilBarrel";
    public const string cantHandlingTag = "CantHandling";
    public const string detectIgnoreTouchTag = "DetectIgnoreTouch";
    public const string trashTag = "Trash";
    public const string manholeTag = "ManHole";
    public const string suckingObjTag = "Sucking";
    public const string stoneTag = "Stone";
    public const string woodenPileTag = "WoodenPile";
    public const string swampTag = "Swamp";
    public const string treeTag = "Tree";
    public const string treeHammerTag = "TreeHammerFace";
    public const string cycloneTag = "Cyclone";
    public const string miniTurretTag = "MiniTurret";
    public const string moneyGroupEnterTag = "MoneyGroupEnter";
    public const string moneyGroupExitTag = "MoneyGroupExit";
    public const string moneyGroupPosTag = "MoneyGroupPos";
    public const string moneyItemTag = "MoneyItem";
    public const string keepTexTag = "KeepTex";
    public const string sandSplashDetectorTag = "SandSplash";
    public const string detectorDropTag = "DetectorDrop";
    public const string robotLeg = "RobotLeg";
    public const string ListEvent = "ListEvent";

    /// <summary>
    /// The go layers in game
    /// </summary>
    public const int layerDefault = 0;
    /// <summary>
    /// Unity layer indices run from 0 to 31. A physics or raycast mask needs 1 &lt;&lt; layer, for
    /// example layerTank 14 gives 16384. Passing the raw number as a mask would select different
    /// layers.
    /// </summary>
    public const int layerAmmunition = 8;
    public const int layerObstacle = 10;
    public const int layerRoad = 12;
    public const int layerLevelEvent = 13;
    public const int layerTank = 14;
    public const int layerSand = 17;
    public const int layerDeactivate = 19;
    public const int layerObstacleAvoidance = 21;
    public const int layerResetGrid = 24;
    /// <summary>
    /// Listed last but numbered 11, so check a new layer against every value here, not just the
    /// largest one. All eleven values are currently distinct.
    /// </summary>
    public const int layerMiniMap = 11;

    /// <summary>
    /// The controller mode
    /// </summary>
    public const int controllerNonButton = 2;
    /// <summary>
    /// These three values line up with the LabelTypeControl labels: 0 Button, 1 Accelation, 2 Touch
    /// Left Right. Changing one means reordering that array to match.
    /// </summary>
    public const int controllerAccelation = 1;
    public const int controllerButton = 0;

    /// <summary>
    /// The number of scenes in the game
    /// </summary>
    public const int numberOfScenes = 15;
    /// <summary>
    /// The first four scene indices run 0 to 3 and are all handled by GetSceneName. sceneChooseMap
    /// and numberOfPreIngameScene share the value 3.
    /// </summary>
    public const int sceneTouchScreen = 0;
    public const int sceneMainMenu = 1;
    public const int sceneShowroom = 2;
    public const int sceneChooseMap = 3;
    public const int numberOfPreIngameScene = 3;
    /// <summary>
    /// Currently, the scene index has no mean in many new race mode
    /// </summary>
    public const int tutorialMapModelIndex = 3;
    /// <summary>
    /// The in-game map scenes use 4 to 9 and then 17 to 19. Values 10 to 14 are taken by the
    /// tutorial, second touch, deathmatch, transition and event scenes, so a new map scene needs a
    /// value outside all of these.
    /// </summary>
    public const int sceneInGame1 = 4;
    public const int sceneInGame2 = 5;
    public const int sceneInGame3 = 6;
    public const int sceneInGame4 = 7;
    public const int sceneInGame5 = 8;
    public const int sceneInGame6 = 9;
    public const int sceneInGame7 = 17;
    public const int sceneInGame8 = 18;
    public const int sceneInGame9 = 19;
    public const int sceneTutorialInGame = 10;
    public const int sceneTouchScene2 = 11;
    public const int sceneDeathMap = 12;
    public const int transitionScene = 13;
    public const int sceneEvent = 14;

    /// <summary>
    /// Return the scene name in the game, by value of sceneIndex
    /// </summary>
    /// <param name="sceneIndex">
    /// The value of scene index
    /// </param>
    /// <returns>
    /// return the scene names from sceneIndex value
    /// </returns>
    public static string GetSceneName(int sceneIndex)
    {
        // Each check returns at once, so only the first constant that matches decides the name.
        // Any index not listed, such as sceneTouchScene2 (11), transitionScene (13) or sceneEvent
        // (14), falls through to the fallback string at the end.
        if (sceneIndex == sceneTouchScreen)
            return "TouchScreen";
        if (sceneIndex == sceneMainMenu)
            return "MainMenu";
        if (sceneIndex == sceneShowroom)
            return "ShowRoom";
        if (sceneIndex == sceneChooseMap)
            return "ChooseMap";
        if (sceneIndex == sceneInGame1)
            return "MapDock";
        if (sceneIndex == sceneInGame2)
            return "MapDesert";
        if (sceneIndex == sceneInGame3)
            return "MapCity";
        if (sceneIndex == sceneInGame4)
            return "MapForest";
        if (sceneIndex == sceneInGame5)
            return "MapIsland";
        if (sceneIndex == sceneInGame6)
            return "MapHG";
        if (sceneIndex == sceneInGame7)
            return "MapHS";
        if (sceneIndex == sceneInGame8)
            return "MapShipHQ";
        if (sceneIndex == sceneTutorialInGame)
            return "Tutorial";
        if (sceneIndex == sceneDeathMap)
            return "Deathmatch";
        // Callers get this string, not null, for an unknown index. Comparing against it is the
        // only way to spot a miss.
        return "WrongMapName";
    }
    /// <summary>
    /// Return the map number in the game, by value of sceneIndex
    /// </summary>
    public static int GetMapNumber(int sceneIndex)
    {
        // Map numbers are 1-based and follow the sceneInGame order rather than the raw index.
        // sceneInGame1 (4) gives 1, and sceneInGame7 (17) gives 7 despite the gap in scene values.
        // The deathmatch scene (12) gives 12.
        if (sceneIndex == sceneInGame1)
            return 1;
        if (sceneIndex == sceneInGame2)
            return 2;
        if (sceneIndex == sceneInGame3)
            return 3;
        if (sceneIndex == sceneInGame4)
            return 4;
        if (sceneIndex == sceneInGame5)
            return 5;
        if (sceneIndex == sceneInGame6)
            return 6;
        if (sceneIndex == sceneInGame7)
            return 7;
        if (sceneIndex == sceneInGame8)
            return 8;
        if (sceneIndex == sceneInGame9)
            return 9;
        if (sceneIndex == sceneDeathMap)
            return 12;
        // Zero means the scene is not a numbered map, which covers the menu, tutorial, touch,
        // transition and event scenes.
        return 0;
    }
    /// <summary>
    /// Eight map names with the first map at index 0. titleChooseMap and desChooseMap instead keep
    /// a grand prix or empty entry at index 0 and list maps in a different order.
    /// </summary>
    public static string[] mapNames = { "HP Dock", "Desert", "HN Tower", "Forest", "Ghost Island", "HG Mountain", "HoangSa Island", "Carrier"};
    /// <summary>
    /// Same count and order as mapNames, so the two arrays can be read with one index.
    /// </summary>
    public static string[] mapFacebookNames = { "HaiPhong Dock", "Desert", "HaNoi Tower", "Forest", "Ghost Island", "HaGiang Mountain", "HoangSa Island", "Carrier" };
    /// <summary>
    /// Nine titles. The order differs from mapNames: Desert is at index 2 here but index 1 there.
    /// Use the same index here and in desChooseMap.
    /// </summary>
    public static string[] titleChooseMap = { "GRANDPRIX", "Ha Giang Rocks", "DESERT", "Hai Phong DOCK", "FOREST", "Ha Noi TOWER", "Ghost Island", "Hoang Sa Island", "Carrier" };
    /// <summary>
    /// Nine entries, in step with titleChooseMap. Index 0 (the grand prix title) and the last two
    /// entries are empty strings. Entries 1 and 4 hold identical text.
    /// </summary>
    public static string[] desChooseMap = { string.Empty,
                                             "The Road is designed with a dangerous mountain bound. Green terrace paddy fields " +
                                             " also have contribution to create beauty of scenery. The unique jumping platforms combine with the steep road" +
                                             " will also generate tremendous excitement to racers.",
                                            "Inspired by epic sand deserts, along with deathly crossroad as well as hellish bullets and raging cyclone, the experience will be colorful.",
                                             "The road is full of annoying square turnings, which are not suitable for those who are impatient and lack of skillfulness. You will have to dive more often." +
                                             " Even finishing the line is an awesome achievement..",
                                            "The Road is designed with a dangerous mountain bound. Green terrace paddy fields " +
                                             " also have contribution to create beauty of scenery. The unique jumping platforms combine with the steep road" +
                                             " will also generate tremendous excitement to racers.",
                                             "Tortuous road around the city with 4 laps and a lots of shortcuts, speed up. Trademarked dangerous road hole will throw surprise to racers face." +
                                             " Shooters are also equipped with a lot of machine guns, which helps eliminate others  quickly.",
                                             "It's a marvelous island floating on hellish larva. Try to stay out of it. Only " +
                                             " the most skillful and dashing racer can go through all of the tortuous trenches to take the first step here.",
                                              string.Empty,
                                               string.Empty
                                          };

    /// <summary>
    /// An empty array, so any loop over it runs zero times and any index read throws.
    /// </summary>
    public static int[] testMaps = { };
    /// <summary>
    /// The product ids
    /// </summary>
    public const string googleProductKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    public const string googleIABSecretKey = "YOUR_GOOGLE_IAB_SECRET_KEY";
    /// <summary>
    /// productAmounts, productIdentifiers, skuIdentifiers and wpProductIDs each hold three entries
    /// that line up by index. Adding a product means extending all four at the same position. The
    /// third entry pairs an amount of 0 with the ads identifiers.
    /// </summary>
    public static int[] productAmounts = { 1000, 5000, 0 };
    public static string[] productIdentifiers = { "racingtank2.1000", "racingtank2.5000", "racingtank2.ads" };
    public static string[] skuIdentifiers = { "atv.racingtank2.1000", "atv.racingtank2.5000", "atv.racingtank2.ads" };
    public static string[] wpProductIDs = { "atv.tankwp.1000", "atv.tankwp.5000", "atv.tankwp.ads" };
    /// <summary>
    /// The logging URL for Chartboost and BlackMart
    /// </summary>
    public static string logChartBoostURL = "http://gameserver.example/chartboostcount.php";
    public static string validateStorekitURL = "http://gameserver.example/verifytransaction.php";
    public static string rewardURL = "http://gameserver.example/rewardv14.php";
    public static string adColonyrewardURL = "http://gameserver.example/adcolony.php";
    public static string analysisURL = "http://gameserver.example/analysis.php";
    public static string transactionURL = "http://gameserver.example/transaction.php";
    public static string transactionLogURL = "http://gameserver.example/transactionActivitiesLog.php";
    public static string userLogURL = "http://gameserver.example/userlog.php";
    public static string changeControlURL = "http://gameserver.example/changecontrol.php";
    public static string verifyPurchaseURL = "http://gameserver.example/giab.php";
    public static string tankTexURL = "http://gameserver.example/";    
    public static string tankTexURLJP = "http://gameserver-jp.example/resources/";
    public static string checkShouldUseWebview = "http://gameserver.example/usewebview.txt";

    public const string chartBoostAndroidID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
    public const string chartBoostAndroidSign = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";
    public const string chartBoostIOSID = "YOUR_CHARTBOOST_IOS_APP_ID";
    public const string chartBoostIOSSign = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
    public const string flurryAndroidID = "YOUR_FLURRY_ANDROID_KEY";
    public const string flurryAndroidID2 = "YOUR_FLURRY_ANDROID_KEY";
    public const string flurryIOSKey = "YOUR_FLURRY_IOS_KEY";
    public const string flurryWPKey = "YOUR_FLURRY_WP_KEY";
    public const string adColonyIOSZoneID = "YOUR_ADCOLONY_IOS_ZONE_ID";
    public const string adColonyAppID = "YOUR_ADCOLONY_IOS_APP_ID";
    public const string adColonyAndroidAppID = "YOUR_ADCOLONY_ANDROID_APP_ID";
    public const string adColonyKey = "YOUR_ADCOLONY_IOS_KEY";
    public const string adColonyAndroidKey = "YOUR_ADCOLONY_ANDROID_KEY";
    public const string adColonyAndroidZoneID = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
    public const string tapjoyIOSKey = "YOUR_TAPJOY_IOS_KEY";
    public const string tapjoyIOSCurrencyKey = "YOUR_TAPJOY_IOS_CURRENCY_KEY";
    public const string tapjoyAndroidKey = "YOUR_TAPJOY_ANDROID_KEY";
    public const string tapjoyIOSAppID = "YOUR_TAPJOY_IOS_APP_ID";
    public const string tapjoyAndroidAppID = "YOUR_TAPJOY_ANDROID_APP_ID";
    public const string tapjoyCurrencyID = "YOUR_TAPJOY_IOS_APP_ID";
    public const string tapjoyAndroidCurrencyID = "YOUR_TAPJOY_ANDROID_APP_ID";
    public const string tapjoyAndroidCurrencyKey = "YOUR_TAPJOY_ANDROID_CURRENCY_KEY";
    public const string admobAndroidAppID = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
    public const string admobIOSAppID = "YOUR_ADMOB_IOS_PUBLISHER_ID";
    public const string admobWPID = "YOUR_ADMOB_WP_AD_UNIT_ID";

    public const string photonAppVersion = "1.0";
    public const string tapForTapKey = "YOUR_TAPFORTAP_KEY";

    public const string androidPushRegistrationURL = "http://gameserver.example/android_push_registration.php";
    public const string popupURL = "http://gameserver.example/popup.png";
    public const string profileDBURL = "http://gameserver.example/profile/multi_profile.php";
    public const string pushAndroidDBURL = "http://gameserver.example/cron_push/android_token_manager1.php";
    public const string checkUpdateVersionURL ="http://gameserver.example/notifyUpdateVersion/notifyUpdateVersion.php";
    public const string rankingHandlerURL = "http://gameserver.example/ranking/ranking.php";
    public const int showRoomManagerDepth = 0;
    public const int webViewDepth = -1;
    public const int giftDepth = -1;
    public const int movImagaDepth = -1;
    /// <summary>
    /// Index 0 is empty, and events 1 to 17 follow. eventBannerIDs and eventTextImageIDs hold 18
    /// entries each and are read with the same event index, so all three arrays must grow and
    /// reorder together.
    /// </summary>
    public static string[] eventNames = { string.Empty,
                                       "Skill show off", 
                                       "Near death experience", 
                                       "Practice make perfect", 
                                       "Fuel Burning",                                        
                                       "Many little makes a mickle",   
                                       "Battle Race",  
                                       "Live for Destroy",
                                       "Metal on your hand",
                                       "Well Placed Harmony",
                                       "Bully will get you far",
                                       "Little boost migh help",
                                       "Little nitro migh win the race",
                                       "Winning is all that matter",
                                       "The fastest of them all",
                                       "The strongest of them all",
                                       "Destroy the transformer",
                                       "Collect Santa Coin"
                                     };
    /// <summary>
    /// One banner id per event in eventNames. Index 0 holds -1 to match the empty first name, and
    /// several events share a banner id.
    /// </summary>
    public static int[] eventBannerIDs = { -1, 6, 6, 6, 5, 2, 7, 7, 7, 5, 5, 1, 1, 0, 0, 0, 3, 4 };
    /// <summary>
    /// One text image id per event. -1 appears at index 0 and for events 4, 9, 10 and 17, setting
    /// them apart from the non-negative ids 0 to 12, each of which is used once.
    /// </summary>
    public static int[] eventTextImageIDs = { -1, 9, 11, 8, -1, 4, 7, 10, 12, -1, -1, 5, 6, 2, 1, 3, 0, -1 };

    /// <summary>
    /// Eight gold prices rising from 0 at index 0.
    /// </summary>
    public static int[] UpgradeGoldPrices = {0, 100, 200, 300, 500, 800, 1300, 2100 };
    /// <summary>
    /// Twenty-three entries, the same count as the tank names after the empty first one and as the
    /// single-player GetAllTank total. The first eight are 0, and prices start at index 8.
    /// </summary>
    public static int[] UpgradeScrewPrices = { 0, 0, 0, 0, 0, 0, 0, 0, 340, 550, 890, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000 };
    public const string GCMAPIKey = "YOUR_GCM_API_KEY";
    public static string GCMSenderID = "YOUR_GCM_SENDER_ID";
    public static string[] mapFBNames = {"mapdock1","mapdesert2","mapcity3","mapforest4","mapisland5","maphg6"};
    public const string keyCurrentVersionUpdate = "CurrentVersionUpdate";
    public static int FBRequestErrorCode = 0;
    public static int FBRequestInviteMultiplayCode = 100;
    public const string keyNumberInTopRanking = "NumberInTopRanking";
    public const int timeActiveGrandPlatium = 7200;
    public const int screwsAndPlatium = 5;
    public const int respawnCountdown = 15;
    public const int maxProgressPoint = 100000;
    public const int numberOfMapPerGP = 5;
    public const string grandPlatiumBy = "Play grand prix platium";
    /// <summary>
    /// Get the max upgrade numbers in star system
    /// </summary>
    public static int GetAllTank() {
        // Sums the per-tank upgrade counts for tanks 1 to 5. In single player that is 5+5+4+4+5 =
        // 23. When GameManager.IsMultiplay is true, tank 5 counts 3, giving 21.
        int num = 0;
        for (int i = 1; i <= 5; i++)
            num += MaxUpgradeNumber(i);
        return num;
    }
    public static int MinUpgradeNumber(int tankNumber, int starNumber)
    {
        // For every tank from 1 to 5 the minimum is the star number minus one: star 1 gives 0,
        // star 2 gives 1, star 3 gives 2.
        switch (tankNumber)
        {
            case 1:
                switch (starNumber)
                {
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 2;
                }
                // An unknown star number breaks out of the inner switch and reaches the final
                // return 0, so bad input looks like star 1.
                break;
            case 2:
                switch (starNumber)
                {
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 2;
                }
                break;
            case 3:
                switch (starNumber)
                {
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 2;
                }
                break;
            case 4:
                switch (starNumber)
                {
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 2;
                }
                break;
            case 5:
                switch (starNumber)
                {
                    case 1: return 0;
                    case 2: return 1;
                    case 3: return 2;
                }
                break;
        }
        return 0;
    }
    public static int MaxUpgradeNumber(int tankNumber, int starNumber)
    {
        // Upper upgrade bound per tank and star. Tanks 1 and 2 allow 2, 4 and 5, tanks 3 and 4
        // allow 2, 3 and 4, and tank 5 allows 1, 2 and 3. Paired with MinUpgradeNumber, tank 1 at
        // star 2 covers upgrades 1 to 4.
        switch (tankNumber)
        {
            case 1:
                switch (starNumber)
                {
                    case 1: return 2;
                    case 2: return 4;
                    case 3: return 5;
                }
                // A known tank with a star number outside 1 to 3 gets 1, not 0. Only an unknown
                // tank reaches the final return 0.
                return 1;
            case 2:
                switch (starNumber)
                {
                    case 1: return 2;
                    case 2: return 4;
                    case 3: return 5;
                }
                return 1;
            case 3:
                switch (starNumber)
                {
                    case 1: return 2;
                    case 2: return 3;
                    case 3: return 4;
                }
                return 1;
            case 4:
                switch (starNumber)
                {
                    case 1: return 2;
                    case 2: return 3;
                    case 3: return 4;
                }
                return 1;
            case 5:
                switch (starNumber)
                {
                    case 1: return 1;
                    case 2: return 2;
                    case 3: return 3;
                }
                return 1;
        }
        return 0;
    }
    public static int MaxUpgradeNumber(int tankNumber)
    {
        // Number of upgrade levels per tank, used by GetAllTank and GetTankIndex. Any tank number
        // outside 1 to 5, including 0, returns 0. GetTankIndex relies on this when its loop starts
        // at 0.
        switch (tankNumber)
        {
            case 1: return 5;
            case 2: return 5;
            case 3: return 4;
            case 4: return 4;
            // Tank 5 has five levels in single player but three when GameManager.IsMultiplay is
            // true. This changes the GetAllTank total from 23 to 21.
            case 5: return GameManager.IsMultiplay ? 3 : 5;
        }
        return 0;
    }
    public static int GetStarOfMap(int mapNumber)
    {
        // Integer division gives one star per full StarOnWinOfMap step, all 5 at present. For
        // example 12 wins gives 2 stars, 4 wins gives 0, and 20 wins gives 4 before the cap.
        // mapNumber indexes both GameManager.WinNumberOfMaps and StarOnWinOfMap, whose eight
        // entries limit it to 0 to 7.
        int star = GameManager.WinNumberOfMaps[mapNumber] / Common.StarOnWinOfMap[mapNumber];
        // Caps the result at three stars, so any win count of 15 or more reports 3.
        if (star > 3)
            star = 3;
		// In debug mode every map reports three stars whatever its win count.
		if(GameManager.IsDebugMode)
			return 3;
        return star;
    }
    /// <summary>
    /// Tổng hợp các sao của map ở chế độ đấu trường, để phát thưởng
    /// </summary>
    /// <returns></returns>
    public static int GetStarOfGrandprix()  
    {                                  
        // win and star are floats so that the divisions by 6 below keep their fraction before
        // Mathf.CeilToInt rounds up.
        float win=0;
        int winLimit=0;
        float star = 0;          
        int returnStar = 1;
        // Sums the win counts of map indices 0 to 5, matching numberOfMap.
        for (int i = 0; i < 6; i++) {
            win += GameManager.WinNumberOfMaps[i];
        }
        winLimit = Mathf.CeilToInt((win / 6));
        // Each map adds its capped 0 to 3 stars, so the total is at most 18.
        for (int i = 0; i < 6; i++) {
            star += GetStarOfMap(i);
        }
        // Rounds the average up. For example stars 3, 3, 2, 0, 0, 0 total 8, and 8/6 ≈ 1.33
        // becomes 2. A single star on one map still gives 1, and all zeros give 0.
        returnStar = Mathf.CeilToInt((star / 6));
        if (GameManager.IsDebugMode)
            returnStar = 3;
       return returnStar;
    }
    public static int GetTankIndex(int tankNumber, int tankUpgrade)
    {
        // Builds a flat 0-based index across all tanks by adding the level counts of earlier tanks
        // to the upgrade level. The loop's i = 0 step adds MaxUpgradeNumber(0), which is 0.
        int tankIndex = 0;
        // Only tanks below tankNumber are summed. Since IsMultiplay changes only tank 5's count,
        // the index for tanks 1 to 5 is the same in both modes.
        for (int i = 0; i < tankNumber; i++)	
            tankIndex += MaxUpgradeNumber(i);
		// Worked example: tank 2 with upgrade 1 gives 0 + 5 + 1 = 6. tankUpgrade is 0-based and
		// must stay below MaxUpgradeNumber(tankNumber). A larger value lands on the next tank, so
		// tank 1 upgrade 5 gives 5, the first Laser Tank entry.
		tankIndex += tankUpgrade;

        return tankIndex;
    }
    public static string GetTankName(int tankNumber, int tankUpgrade)
    {
        int tankIndex = GetTankIndex(tankNumber, tankUpgrade);
        // Adds one to skip the empty first entry of tankNames. Tank 1 upgrade 0 gives
        // tankNames[1], "Grizzly Bear 26", and tank 2 upgrade 1 gives tankNames[7], "Laser Tank
        // 35". The highest valid index, 22, reads the last entry.
        return tankNames[tankIndex + 1];
    }
    public static string GetFlexibleTankName(int tankNumber, int tankUpgrade)
    {
        int tankIndex = GetTankIndex(tankNumber, tankUpgrade);
        // Same offset as GetTankName, so both names for a tank come from the same position in
        // their arrays.
        return tankNamesFlexible[tankIndex + 1];
    }
    public static string GetTime(int time)
    {
        // Formats a second count as HH:MM:SS, padding each part below 10 with a leading zero. For
        // example 3725 becomes "01:02:05".
        string convertingTime = string.Empty;
	
        // Integer division gives whole hours. Hours are not capped, so 360000 seconds gives
        // "100:00:00", and the padding only ever adds one digit.
        int timeHours = time/3600;
        if (timeHours < 10)
            convertingTime += "0" + timeHours.ToString() + ":";
        else
            convertingTime += timeHours.ToString() + ":";
	
        // Subtracts the whole hours before dividing, so minutes stay in 0 to 59. For 3725 this is
        // (3725 - 3600) / 60 = 2.
        int timeMinutes = (time-(timeHours) *3600) / 60;
        if (timeMinutes < 10)
            convertingTime += "0" + timeMinutes.ToString() + ":";
        else
            convertingTime += timeMinutes.ToString() + ":";
	
        // Whatever remains after removing hours and minutes, 0 to 59 for a non-negative input. For
        // 3725 this is 3725 - 3600 - 120 = 5, giving "05".
        int timeSeconds = (time-timeHours * 3600-timeMinutes * 60);
        if (timeSeconds < 10)
            convertingTime += "0" + timeSeconds.ToString();
        else
            convertingTime += timeSeconds.ToString();
	
        return convertingTime;
    }
}
