/*
 * Holds one screen's mutable state for GameManager: vision radius, mob speed, spawn pacing, kill
 * count, pending spawns and whether the screen is out.
 */
using System.Collections;
using System.Collections.Generic;

public class ScreenCFG
{
    public ScreenCFG(float visionRadius, float mobSpeed, float spawnRate)
    {
        VisionRadius = visionRadius;
        MobKillCount = 0;
        SpawnQueue = new Queue<MobSpawnInfo>();
        MobSpeed = mobSpeed;
        SpawnRate = spawnRate;
        ScreenDead = false;
    }

    public float VisionRadius { get; set; }
    public int MobKillCount { get; set; }
    public Queue<MobSpawnInfo> SpawnQueue { get; set; }
    public float MobSpeed { get; set; }
    public float SpawnRate { get; set; }
    public float LastSpawnTime { get; set; }

    /// <summary>
    /// LastSpawnTime starts at 0, so the first spawn waits until Time.time passes SpawnRate;
    /// LastSpawnTime 3 with SpawnRate 1 gives 4.
    /// </summary>
    public float NextSpawnTime { get { return LastSpawnTime + SpawnRate; } }

    public bool ScreenDead { get; set; }
}
