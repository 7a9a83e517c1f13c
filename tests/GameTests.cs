/*
 * xUnit tests drive the game as the example host does: each builds a fresh scene through Begin,
 * plays typed lines with Scene.Play, and reads players, mobs, cameras and per-screen settings back
 * through the GameManager. Begin plays one frame, which runs every script's Start before the test
 * reads or changes anything. Timings count frames of 0.02 s, the engine's fixed step.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using static Enumerators;

// One class, so the tests run one at a time: the engine's state and GameManager.Singleton are static.
public class GameTests
{
    GameManager manager;

    void Begin(int screens, bool keyboard = false)
    {
        manager = Scene.Build(screens, keyboard);
        Scene.Play("1");
    }

    GameObject PlayerOn(int screen) => manager.GetPlayer((Screen_Types)screen);
    Transform Area(int screen) => manager.GetSpawnOrigin((Screen_Types)screen).transform;
    ScreenCFG Config(int screen) => manager.Current_ScreenConfiguration[screen];
    Camera CameraOf(int screen) => Scene.CameraOf(manager, screen);
    static int Bullets => Object.FindObjectsOfType<Player_Bullet>().Length;
    static int ShockwaveEffects => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Shockwave(Clone)");

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.05f, $"expected {expected}, got {actual}");

    // Runs until every live screen has spawned once more, about a second.
    void SpawnOnce() => Scene.Play("55");

    [Fact]
    public void GameStartsWithTheLayoutOfItsScreenCount()
    {
        foreach (int screens in new[] { 3, 2, 4 })
        {
            Begin(screens);
            Assert.Equal(screens, manager.Current_ScreenConfiguration.Count);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(i < screens, CameraOf(i).enabled);
                Assert.Equal(i >= screens, PlayerOn(i).GetComponent<Player>().IsPlayerDead);
                if (screens == 2 && i < 2)
                    Assert.Equal((new Rect(new Vector2(i * 0.5f, 0), new Vector2(0.5f, 1)), 30f), (CameraOf(i).rect, CameraOf(i).orthographicSize));
                else if (i < screens)
                    Assert.Equal((new Rect(new Vector2(i % 2 * 0.5f, i < 2 ? 0.5f : 0), new Vector2(0.5f, 0.5f)), 15f), (CameraOf(i).rect, CameraOf(i).orthographicSize));
            }
        }
    }

    [Fact]
    public void MobsSpawnOnTheCircleAroundEachLiveAreaWithMirroredAngles()
    {
        Begin(3);
        Assert.All(manager.Current_ScreenConfiguration, c => Assert.Equal(50, c.SpawnQueue.Count));
        float[] angles = manager.Current_ScreenConfiguration.Select(c => c.SpawnQueue.Peek().SpawnAngle).ToArray();
        // Screen 0's angle is screen 1's negated and screen 2's is screen 1's plus 180, e.g. 330,
        // 30 and 210.
        Assert.Equal(0, (angles[0] + angles[1]) % 360);
        Assert.Equal(180, (angles[2] - angles[1] + 360) % 360);

        SpawnOnce();
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(1, Area(i).childCount);
            var mob = Area(i).GetChild(0).GetComponent<Mob>();
            Assert.Equal((Screen_Types)i, mob.ScreenType);
            float angle = angles[i] * Mathf.Deg2Rad;
            // Each mob stands 125 from its area's origin along (sin a, 0, cos a): at 90 degrees
            // that is 125 along +X.
            Assert.True((mob.transform.position - Area(i).position - new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * 125).magnitude < 0.1f);
        }
        Assert.Equal(0, Area(3).childCount);
    }

    [Fact]
    public void MobWalksAtThePlayerOfItsScreenAtItsScreensSpeed()
    {
        Begin(2);
        SpawnOnce();
        Config(1).MobSpeed = 5;
        var mob = Area(1).GetChild(0);
        mob.position = PlayerOn(1).transform.position + new Vector3(20, 0, 0);
        // At speed 5 for 50 frames, one second, the mob closes from 20 to 15 units.
        Scene.Play("50");
        Near(PlayerOn(1).transform.position + new Vector3(15, 0, 0), mob.position);
    }

    [Fact]
    public void GamepadMovesTurnsAndShootsOutsideItsDeadZones()
    {
        Begin(4);
        var player = PlayerOn(1).transform;
        // Ten frames of full Horizontal1 carry player 1 from x 1000 to 1002, 0.2 a frame; a right
        // stick of 0.19 leaves the facing unchanged.
        Scene.Play("10 Horizontal1=1 Right_analog_x1=0.19");
        Scene.Play("1");
        Near(new Vector3(1002, 0, 0), player.position);
        Near(new Vector3(0, 0, 1), player.forward);

        Scene.Play("1 Right_analog_x1=1 R21=-0.5");
        Near(new Vector3(-1, 0, 0), player.forward);
        Assert.Equal(0, Bullets);
        Scene.Play("1 R21=-0.6");
        Assert.Equal(1, Bullets);
    }

    [Fact]
    public void BulletKillsTheMobItMeetsAndCountsItAndAWallStopsIt()
    {
        Begin(2);
        SpawnOnce();
        Scene.Play("1 R20=-1");
        var bullet = Object.FindObjectsOfType<Player_Bullet>().Single().transform;
        // The bullet starts at the nose, one unit ahead of player 0, and holding the trigger one
        // more frame adds no second bullet.
        Near(new Vector3(0, 0, 1), bullet.position);
        Scene.Play("1 R20=-1");
        Assert.Equal(1, Bullets);
        Assert.True(bullet.position.z > 1);

        // A mob on the bullet's path at z 6 is gone with the bullet within 20 frames, counted on
        // screen 0 alone while screen 1's mob stays.
        Area(0).GetChild(0).position = new Vector3(0, 0, 6);
        Scene.Play("20");
        Assert.Equal(0, Bullets);
        Assert.Equal((1, 0, 1), (Config(0).MobKillCount, Area(0).childCount, Area(1).childCount));

        Scene.Play("1 Right_analog_x0=-1");
        Scene.Play("1 R20=-1");
        Scene.Play("20");
        Assert.Equal(0, Bullets);
        Assert.Equal(1, Config(0).MobKillCount);
    }

    [Fact]
    public void RightBumperSwapsWithAnotherLiveScreenOnly()
    {
        Begin(2);
        GameObject first = PlayerOn(0), second = PlayerOn(1);
        Scene.Play("1 Right_bumper0");
        Assert.Equal((second, first), (PlayerOn(0), PlayerOn(1)));
        // The swap trades positions too, x 0 and 1000, and each camera follows the player now on
        // its screen.
        Assert.Equal((0f, 1000f), (second.transform.position.x, first.transform.position.x));
        Assert.Equal((second.transform, first.transform), (CameraOf(0).GetComponent<FollowTarget>().target, CameraOf(1).GetComponent<FollowTarget>().target));

        Begin(2);
        first = PlayerOn(0);
        Config(1).ScreenDead = true;
        Scene.Play("1 Right_bumper0");
        Assert.Equal(first, PlayerOn(0));
        Assert.Equal(0f, first.transform.position.x);
    }

    [Fact]
    public void ShockwaveClearsNearbyEnemiesOnceInItsCooldown()
    {
        Begin(2);
        SpawnOnce();
        SpawnOnce();
        Transform near = Area(0).GetChild(0), far = Area(0).GetChild(1);
        near.position = new Vector3(0, 0, 8);
        far.position = new Vector3(0, 0, 12);
        Scene.Play("1 Left_bumper0");
        // The shockwave's reach lies between 8 and 12 from player 0: the mob at 8 dies and the one
        // at 12 stays.
        Assert.Equal(far, Area(0).GetChild(0));
        Assert.Equal(1, Area(0).childCount);

        far.position = new Vector3(0, 0, 8);
        // Pressed again at once, the bumper kills nothing and makes no second effect, which is the
        // cooldown.
        Scene.Play("1 Left_bumper0");
        Assert.Equal((1, 1), (Area(0).childCount, ShockwaveEffects));
    }

    [Fact]
    public void MobThatTouchesAPlayerKillsItAndStopsItsScreenOnly()
    {
        Begin(3);
        SpawnOnce();
        // At 0.9 apart the two 0.5 radius colliders overlap (0.9 is within 1), so the next frame's
        // physics step triggers the contact.
        Area(1).GetChild(0).position = PlayerOn(1).transform.position + new Vector3(0.9f, 0, 0);
        Scene.Play("1");
        Assert.True(PlayerOn(1).GetComponent<Player>().IsPlayerDead);
        Assert.True(Config(1).ScreenDead);

        SpawnOnce();
        // The dead screen ends with an empty queue and no mobs, while the live screens 0 and 2
        // each reach two mobs.
        Assert.Equal((0, 0), (Config(1).SpawnQueue.Count, Area(1).childCount));
        Assert.Equal((2, 2), (Area(0).childCount, Area(2).childCount));
    }

    [Fact]
    public void KeyboardSceneMovesAndTurnsPlayersZeroAndThree()
    {
        Begin(4, keyboard: true);
        Scene.Play("10 Horizontal3=1 Right_analog_x3=1 Vertical=1 mouse=960,810");
        Scene.Play("1");
        Near(new Vector3(3002, 0, 0), PlayerOn(3).transform.position);
        // Pointer (960, 810) on camera 0's quarter gives across 960/960*2-1 = 1 and up
        // (810-540)/540*2-1 = 0, a point due +X, so player 0 faces +X.
        Near(new Vector3(-1, 0, 0), PlayerOn(3).transform.forward);
        Near(new Vector3(0, 0, 1.2f), PlayerOn(0).transform.position);
        Near(new Vector3(1, 0, 0), PlayerOn(0).transform.forward);
    }

    [Fact]
    public void CamerasFollowTheirPlayersAndVisionTakesTheScreensRadius()
    {
        Begin(4);
        for (int i = 0; i < 4; i++)
            Config(i).VisionRadius = 10 + i;
        Scene.Play("10 Vertical2=1 Right_bumper2");
        Scene.Play("1");
        for (int i = 0; i < 4; i++)
        {
            Near(PlayerOn(i).transform.position + new Vector3(0, 7.5f, 0), CameraOf(i).transform.position);
            Assert.Equal(10 + i, PlayerOn(i).GetComponent<Player>().VisionRadius);
        }
    }

    [Fact]
    public void SpawnAnglesWrapAndMirrorOnlyWhenMirroringIsOn()
    {
        Begin(2);
        // Angles wrap into 0 to 360: -10 gives 350 and 370 gives 10; mirroring 0 stays 0, not 360.
        Assert.Equal((350f, 10f), (new MobSpawnInfo(-10, Mob_Types.Cube, 1).SpawnAngle, new MobSpawnInfo(370, Mob_Types.Cube, 1).SpawnAngle));
        var info = new MobSpawnInfo(30, Mob_Types.Sphere, 1);
        var screens = new[] { Screen_Types.TopLeft, Screen_Types.TopRight, Screen_Types.BottomLeft, Screen_Types.BottomRight };
        Assert.Equal(new[] { 330f, 30, 210, 150 }, screens.Select(s => info.Clone(s).SpawnAngle));
        Assert.Equal(0f, new MobSpawnInfo(0, Mob_Types.Cube, 1).Clone(Screen_Types.TopLeft).SpawnAngle);
        manager.CFG_MirrorMobSpawns = false;
        Assert.All(screens, s => Assert.Equal(30f, info.Clone(s).SpawnAngle));
    }

    [Fact]
    public void SpawnRateOfTwoSpawnsHalfAsOftenAsOne()
    {
        Begin(2);
        Config(1).SpawnRate = 2;
        // Begin's frame plus 249 make 250 frames, five seconds: screen 0 spawns 4 mobs at rate 1,
        // screen 1 only 2 at rate 2.
        Scene.Play("249");
        Assert.Equal((4, 2), (Area(0).childCount, Area(1).childCount));
    }
}
