/*
 * Runs a split-screen game of up to four areas, each with a player slot, camera, spawn origin and
 * ScreenCFG entry indexed by the Screen_Types value. ResetGame, called from Start, builds one
 * ScreenCFG per screen and lays out the camera viewports. Every frame Update first tops up the
 * per-screen spawn queues and then spawns at most one mob per live screen, parenting it under that
 * area's spawn origin. PlayerDeath and MobDeath let other scripts mark a screen dead or count
 * kills, and a dead screen is skipped by filling, spawning, counting and swapping. SwapPlayers
 * exchanges two players' slots, positions and camera targets.
 */
using UnityEngine;
using System;
using System.Linq;
using FoW;
using UnityStandardAssets.Utility;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the GameManager that started last; other scripts can reach this instance's
    /// public methods through it.
    /// </summary>
    public static GameManager Singleton { get; private set; }

    /// <summary>
    /// One entry per screen, indexed by the Screen_Types value cast to int; valid indices run from
    /// 0 to CFG_Number_Of_Screens - 1, so None (-1) is never a valid index.
    /// </summary>
    public List<ScreenCFG> Current_ScreenConfiguration { get; set; }

    /// <summary>
    /// Player slots by screen: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right. SwapPlayers
    /// reassigns these fields, so a slot names whoever currently occupies that area.
    /// </summary>
    public GameObject CFG_Player_0;
    public GameObject CFG_Player_1;
    public GameObject CFG_Player_2;
    public GameObject CFG_Player_3;

    public GameObject CFG_GameArea_0_SpawnOrigin;
    public GameObject CFG_GameArea_1_SpawnOrigin;
    public GameObject CFG_GameArea_2_SpawnOrigin;
    public GameObject CFG_GameArea_3_SpawnOrigin;

    public Camera CFG_Camera_GameArea_0;
    public Camera CFG_Camera_GameArea_1;
    public Camera CFG_Camera_GameArea_2;
    public Camera CFG_Camera_GameArea_3;

    public GameObject CFG_Enemy_0_Prefab;
    public GameObject CFG_Enemy_1_Prefab;
    public int CFG_MinNumberOfMobsPerSpawn = 1;
    public int CFG_MaxNumberOfMobsPerSpawn = 10;
    public bool CFG_MirrorMobSpawns = true;

    public float CFG_Default_Screen_VisionRadius = 10;
    public float CFG_Default_Screen_MobSpeed = 1;
    public float CFG_Default_Screen_SpawnRate = 1;
    /// <summary>
    /// Sizes Current_ScreenConfiguration and bounds every per-screen loop; ResetGame lays out 4 and
    /// 3 explicitly and treats any other value as a left/right split.
    /// </summary>
    public int CFG_Number_Of_Screens = 1;

    /// <summary>
    /// Distance from a spawn origin at which SpawnMobs places new mobs.
    /// </summary>
    public float CFG_MobSpawnRadius = 125;
    public float CFG_Default_PlayerSpeed = 10;
    public float CFG_Player_Shoot_Cooldown = 0.3f;
    public float CFG_Player_SwapScreen_Cooldown = 1;

    public float CFG_Player_ShockWave_Cooldown = 1;
    public float CFG_Player_ShockWave_Radius = 10;

    private void Start()
    {
        Singleton = this;

        ResetGame();
    }

    /// <summary>
    /// Rebuilds the per-screen state from the default values and arranges the camera viewports for
    /// the configured screen count; players are not moved and existing mobs are left in place.
    /// </summary>
    public void ResetGame()
    {
        // Clear also empties the old list, so any code still holding the previous reference sees
        // no screens.
        if(Current_ScreenConfiguration != null)
            Current_ScreenConfiguration.Clear();

        Current_ScreenConfiguration = new List<ScreenCFG>();
        for (int i = 0; i < CFG_Number_Of_Screens; i++)
        {
            Current_ScreenConfiguration.Add(new ScreenCFG(CFG_Default_Screen_VisionRadius, CFG_Default_Screen_MobSpeed, CFG_Default_Screen_SpawnRate));
        }

        // Viewport rects are normalized with the origin at the bottom left, so y 0.5 is the upper
        // half: screen 0 gets (0, 0.5, 0.5, 0.5), the top-left quarter, matching
        // Screen_Types.TopLeft = 0.
        switch (CFG_Number_Of_Screens)
        {
            case 4:
                CFG_Camera_GameArea_0.rect = new Rect(new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_0.orthographicSize = 15;

                CFG_Camera_GameArea_1.rect = new Rect(new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_1.orthographicSize = 15;

                CFG_Camera_GameArea_2.rect = new Rect(new Vector2(0, 0), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_2.orthographicSize = 15;

                CFG_Camera_GameArea_3.rect = new Rect(new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_3.orthographicSize = 15;
                break;
            case 3:
                CFG_Camera_GameArea_0.rect = new Rect(new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_0.orthographicSize = 15;

                CFG_Camera_GameArea_1.rect = new Rect(new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_1.orthographicSize = 15;

                CFG_Camera_GameArea_2.rect = new Rect(new Vector2(0, 0), new Vector2(0.5f, 0.5f));
                CFG_Camera_GameArea_2.orthographicSize = 15;

                // With three screens the bottom-right quarter stays empty, and player 3 is flagged
                // dead through its Player component.
                CFG_Camera_GameArea_3.enabled = false;
                CFG_Player_3.GetComponent<Player>().IsPlayerDead = true;
                break;
            // Any count other than 3 or 4, including the default of 1, splits the view into left
            // and right halves with a wider orthographic size of 30 and flags players 2 and 3
            // dead.
            default:
                CFG_Camera_GameArea_0.rect = new Rect(new Vector2(0, 0), new Vector2(0.5f, 1));
                CFG_Camera_GameArea_0.orthographicSize = 30;

                CFG_Camera_GameArea_1.rect = new Rect(new Vector2(0.5f, 0), new Vector2(0.5f, 1));
                CFG_Camera_GameArea_1.orthographicSize = 30;

                CFG_Camera_GameArea_2.enabled = false;
                CFG_Camera_GameArea_3.enabled = false;
                CFG_Player_2.GetComponent<Player>().IsPlayerDead = true;
                CFG_Player_3.GetComponent<Player>().IsPlayerDead = true;
                break;
        }
    }

    /// <summary>
    /// Resolves the player to the screen slot it currently holds; an object in no slot resolves to
    /// TopLeft.
    /// </summary>
    public void PlayerDeath(GameObject player)
    {
        PlayerDeath(GetPlayerScreen(player));
    }

    /// <summary>
    /// Marking the screen dead removes it from queue filling, spawning, the active count and swap
    /// targets. Its pending spawns are then dropped and its mobs destroyed. screenType must be a
    /// valid list index, because None (-1) falls outside the list.
    /// </summary>
    public void PlayerDeath(Enumerators.Screen_Types screenType)
    {
        Current_ScreenConfiguration[(int)screenType].ScreenDead = true;

        cleanSpawnQueue(screenType);
        cleanGameArea(screenType);

    }

    /// <summary>
    /// Adds one kill to that screen's tally; like PlayerDeath, it needs an index from 0 to
    /// CFG_Number_Of_Screens - 1.
    /// </summary>
    public void MobDeath(Enumerators.Screen_Types screenType)
    {
        Current_ScreenConfiguration[(int)screenType].MobKillCount++;
    }

    void Update()
    {
        // Filling comes first, so a screen whose spawn time has arrived has an entry to dequeue in
        // the same frame.
        fillSpawnQueues();

        SpawnMobs();
    }

    /// <summary>
    /// Refills only once some live queue drops below 20, then keeps adding rounds until every live
    /// queue holds at least 50. Each round enqueues into every live queue, so queues already above
    /// 50 keep growing: live queues at 10 and 45 take 40 rounds and end at 50 and 85.
    /// </summary>
    private void fillSpawnQueues()
    {
        if (checkSpawnQueuesBellowLimit(20))
        {
            lock (Current_ScreenConfiguration)
            {
                MobSpawnInfo mobInfo = null;
                while (checkSpawnQueuesBellowLimit(50))
                {
                    // Each round builds one MobSpawnInfo and hands every live screen a Clone of it
                    // with that screen's index, so all live screens are fed from the same entries
                    // in the same order.
                    mobInfo = new MobSpawnInfo();
                    for (int i = 0; i < CFG_Number_Of_Screens; i++)
                    {
                        if (!Current_ScreenConfiguration[i].ScreenDead)
                            Current_ScreenConfiguration[i].SpawnQueue.Enqueue(mobInfo.Clone((Enumerators.Screen_Types)i));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any live screen's queue has fewer than minSize entries. Dead screens
    /// are ignored, so with every screen dead it returns false and filling stops.
    /// </summary>
    private bool checkSpawnQueuesBellowLimit(int minSize)
    {
        for (int i = 0; i < CFG_Number_Of_Screens; i++)
        {
            if (!Current_ScreenConfiguration[i].ScreenDead && Current_ScreenConfiguration[i].SpawnQueue.Count < minSize)
                return true;
        }

        return false;
    }

    private void cleanSpawnQueue(Enumerators.Screen_Types screenType)
    {
        Current_ScreenConfiguration[(int)screenType].SpawnQueue.Clear();
    }

    /// <summary>
    /// Destroys every mob parented under the screen's spawn origin, which is where SpawnMobs places
    /// them.
    /// </summary>
    private void cleanGameArea(Enumerators.Screen_Types screenType)
    {
        GameObject spawnOrigin = GetSpawnOrigin(screenType);

        if(spawnOrigin != null)
        {
            for(int i = 0; i < spawnOrigin.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount and the child
                // indices stay stable through this loop.
                Destroy(spawnOrigin.transform.GetChild(i).gameObject);
            }

            // Unparents the doomed children now, so the origin reports no children before they are
            // actually destroyed.
            spawnOrigin.transform.DetachChildren();
        }
    }

    /// <summary>
    /// Maps a screen to its current player slot; None or any unlisted value falls back to slot 0.
    /// </summary>
    public GameObject GetPlayer(Enumerators.Screen_Types screenType)
    {
        switch(screenType)
        {
            case Enumerators.Screen_Types.TopLeft:
                return CFG_Player_0;

            case Enumerators.Screen_Types.TopRight:
                return CFG_Player_1;

            case Enumerators.Screen_Types.BottomLeft:
                return CFG_Player_2;

            case Enumerators.Screen_Types.BottomRight:
                return CFG_Player_3;
        }

        return CFG_Player_0;
    }

    /// <summary>
    /// Same mapping for spawn origins, with the same fallback to area 0.
    /// </summary>
    public GameObject GetSpawnOrigin(Enumerators.Screen_Types screenType)
    {
        switch (screenType)
        {
            case Enumerators.Screen_Types.TopLeft:
                return CFG_GameArea_0_SpawnOrigin;

            case Enumerators.Screen_Types.TopRight:
                return CFG_GameArea_1_SpawnOrigin;

            case Enumerators.Screen_Types.BottomLeft:
                return CFG_GameArea_2_SpawnOrigin;

            case Enumerators.Screen_Types.BottomRight:
                return CFG_GameArea_3_SpawnOrigin;
        }

        return CFG_GameArea_0_SpawnOrigin;
    }

    /// <summary>
    /// Any mob type other than Sphere yields the Cube prefab.
    /// </summary>
    public GameObject GetMobPrefab(Enumerators.Mob_Types mobType)
    {
        switch(mobType)
        {
            case Enumerators.Mob_Types.Cube:
                return CFG_Enemy_0_Prefab;

            case Enumerators.Mob_Types.Sphere:
                return CFG_Enemy_1_Prefab;
        }

        return CFG_Enemy_0_Prefab;
    }

    /// <summary>
    /// Compares by reference against the slot fields, which SwapPlayers rewrites, so the result
    /// follows the player to whichever screen it now holds; an object in no slot yields TopLeft.
    /// </summary>
    public Enumerators.Screen_Types GetPlayerScreen(GameObject player)
    {
        if (CFG_Player_0 == player)
            return Enumerators.Screen_Types.TopLeft;

        if (CFG_Player_1 == player)
            return Enumerators.Screen_Types.TopRight;

        if (CFG_Player_2 == player)
            return Enumerators.Screen_Types.BottomLeft;

        if (CFG_Player_3 == player)
            return Enumerators.Screen_Types.BottomRight;

        return Enumerators.Screen_Types.TopLeft;
    }

    /// <summary>
    /// Counts screens not marked dead; SwapPlayers uses it to require a second live screen.
    /// </summary>
    public int GetNumberActiveGameAreas()
    {
        int activeGameAreas = 0;
        for (int i = 0; i < CFG_Number_Of_Screens; i++)
        {
            if (!Current_ScreenConfiguration[i].ScreenDead)
                activeGameAreas++;
        }

        return activeGameAreas;
    }

    /// <summary>
    /// For each live screen whose NextSpawnTime has passed, takes the next queued entry and spawns
    /// one mob. At most one mob spawns per screen per frame, however far behind the timer is.
    /// </summary>
    public void SpawnMobs()
    {
        try
        {
            for (int i = 0; i < CFG_Number_Of_Screens; i++)
            {
                if (!Current_ScreenConfiguration[i].ScreenDead)
                {
                    if(Current_ScreenConfiguration[i].NextSpawnTime < Time.time)
                    {
                        // Restarts the interval from now rather than from the scheduled time, so
                        // with SpawnRate 1 a spawn at 4.02 sets the next one at 5.02.
                        Current_ScreenConfiguration[i].LastSpawnTime = Time.time;

                        MobSpawnInfo mobInfo = Current_ScreenConfiguration[i].SpawnQueue.Dequeue();

                        GameObject spawnOrigin = GetSpawnOrigin((Enumerators.Screen_Types)i);

                        // Places the mob on a circle of CFG_MobSpawnRadius around the origin in
                        // the XZ plane, with the angle measured from +Z toward +X. At radius 125,
                        // angle 0 gives (0, 0, 125) and angle 90 gives (125, 0, 0) relative to the
                        // origin.
                        Vector3 pos = new Vector3(Mathf.Sin(mobInfo.SpawnAngle * Mathf.Deg2Rad), 0, Mathf.Cos(mobInfo.SpawnAngle * Mathf.Deg2Rad)) * CFG_MobSpawnRadius + spawnOrigin.transform.position;

                        GameObject mob = Instantiate(GetMobPrefab(mobInfo.MobType), pos, Quaternion.identity);
                        // Parenting under the spawn origin is what lets cleanGameArea find and
                        // destroy this screen's mobs.
                        mob.transform.parent = spawnOrigin.transform;
                        mob.GetComponent<Mob>().SetMobConfig(mobInfo.MobType, (Enumerators.Screen_Types)i);
                    }
                }
            }
        }
        catch(Exception ex)
        {
            // An exception, such as Dequeue throwing InvalidOperationException on an empty queue,
            // ends the loop for this frame, so later screens spawn nothing until the next Update.
            // Only the message is logged.
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// Swaps the player with the occupant of another randomly chosen live screen; does nothing
    /// unless at least two screens are live.
    /// </summary>
    public void SwapPlayers(GameObject player)
    {
        if(GetNumberActiveGameAreas() > 1)
        {
            var playerScreen = GetPlayerScreen(player);

            Enumerators.Screen_Types randomScreenType = playerScreen;
            // Random.Range with int bounds excludes the maximum, so picks run from 0 to
            // CFG_Number_Of_Screens - 1. A dead pick is reset to the player's own screen so the
            // loop retries, and the check above ensures another live screen exists.
            while (playerScreen == randomScreenType)
            {
                randomScreenType = (Enumerators.Screen_Types)UnityEngine.Random.Range(0, CFG_Number_Of_Screens);

                if (Current_ScreenConfiguration[(int)randomScreenType].ScreenDead)
                    randomScreenType = playerScreen;
            }

            var randomPlayer = GetPlayer(randomScreenType);

            FollowTarget oldFollowTarget = null;
            FollowTarget newFollowTarget = null;

            // The player's old slot now names the other player, and each switch also fetches the
            // camera that follows that slot's area.
            switch (playerScreen)
            {
                case Enumerators.Screen_Types.TopLeft:
                    CFG_Player_0 = randomPlayer;
                    oldFollowTarget = CFG_Camera_GameArea_0.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.TopRight:
                    CFG_Player_1 = randomPlayer;
                    oldFollowTarget = CFG_Camera_GameArea_1.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.BottomLeft:
                    CFG_Player_2 = randomPlayer;
                    oldFollowTarget = CFG_Camera_GameArea_2.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.BottomRight:
                    CFG_Player_3 = randomPlayer;
                    oldFollowTarget = CFG_Camera_GameArea_3.GetComponent<FollowTarget>();
                    break;
            }

            switch (randomScreenType)
            {
                case Enumerators.Screen_Types.TopLeft:
                    CFG_Player_0 = player;
                    newFollowTarget = CFG_Camera_GameArea_0.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.TopRight:
                    CFG_Player_1 = player;
                    newFollowTarget = CFG_Camera_GameArea_1.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.BottomLeft:
                    CFG_Player_2 = player;
                    newFollowTarget = CFG_Camera_GameArea_2.GetComponent<FollowTarget>();
                    break;
                case Enumerators.Screen_Types.BottomRight:
                    CFG_Player_3 = player;
                    newFollowTarget = CFG_Camera_GameArea_3.GetComponent<FollowTarget>();
                    break;
            }

            // Positions are exchanged too, so each player moves into the other's area, and each
            // camera, retargeted below, keeps showing the same area with its new occupant.
            Vector3 randomPlayerPos = player.transform.position;
            player.transform.position = randomPlayer.transform.position;
            randomPlayer.transform.position = randomPlayerPos;

            oldFollowTarget.target = randomPlayer.transform;
            newFollowTarget.target = player.transform;
        }
    }
}
