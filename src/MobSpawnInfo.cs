/*
 * Describes one spawn wave as an angle in degrees, a mob type and a count. The parameterless
 * constructor picks all three at random. Clone builds a copy for a given screen and mirrors the
 * angle per quadrant when GameManager enables it.
 */
using System;
using UnityEngine;

public class MobSpawnInfo
{
    static int totalNumberOfMobTypes { get; set; }

    static MobSpawnInfo() 
    {
        totalNumberOfMobTypes = Enum.GetNames(typeof(Enumerators.Mob_Types)).Length;
    }

    public MobSpawnInfo()
    {
        // The integer Range excludes its maximum, so angles run 0–359 and the count never reaches
        // the configured maximum.
        SpawnAngle = UnityEngine.Random.Range(0, 360);
        // A random index in [0, number of enum names) is cast to the enum.
        MobType = (Enumerators.Mob_Types)UnityEngine.Random.Range(0, totalNumberOfMobTypes);
        NumberOfMobs = UnityEngine.Random.Range(GameManager.Singleton.CFG_MinNumberOfMobsPerSpawn, GameManager.Singleton.CFG_MaxNumberOfMobsPerSpawn);
    }

    public MobSpawnInfo(float spawnAngle, Enumerators.Mob_Types mobType, int numberOfMobs)
    {
        // Wraps by a single 360 step: -20 becomes 340 and 380 becomes 20. Values more than one
        // turn out stay outside 0–360.
        if (spawnAngle < 0)
        {
            SpawnAngle = spawnAngle + 360;
        }
        else if (spawnAngle >=360)
        {
            SpawnAngle = spawnAngle - 360;
        }
        else
        {
            SpawnAngle = spawnAngle;
        }

        MobType = mobType;
        NumberOfMobs = numberOfMobs;
    }



    public float SpawnAngle { get; set; }
    public Enumerators.Mob_Types MobType { get; set; }
    public int NumberOfMobs { get; set; }

    public MobSpawnInfo Clone(Enumerators.Screen_Types screenType)
    {
        if (GameManager.Singleton.CFG_MirrorMobSpawns)
        {
            switch (screenType)
            {
                case Enumerators.Screen_Types.TopRight:
                    return new MobSpawnInfo(SpawnAngle, MobType, NumberOfMobs);
                case Enumerators.Screen_Types.TopLeft:
                    // With SpawnAngle 30, TopLeft gets 330, BottomRight 150 and BottomLeft 210.
                    // BottomRight on 200 gives -20, which the constructor wraps to 340.
                    return new MobSpawnInfo(360 - SpawnAngle, MobType, NumberOfMobs);
                case Enumerators.Screen_Types.BottomRight:
                    return new MobSpawnInfo(180 - SpawnAngle, MobType, NumberOfMobs);
                case Enumerators.Screen_Types.BottomLeft:
                    return new MobSpawnInfo(180 + SpawnAngle, MobType, NumberOfMobs);
                default:
                    return new MobSpawnInfo(SpawnAngle, MobType, NumberOfMobs);
            }
        }
        else
        {
            return new MobSpawnInfo(SpawnAngle, MobType, NumberOfMobs);
        }
    }
}
