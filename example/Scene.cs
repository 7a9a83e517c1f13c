// Stands in for the Unity scene and its prefabs: builds in code what the scene would hold, with
// blank placeholders for the art, and plays typed input through the engine stand-in's frames.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;

public static class Scene
{
    /// <summary>
    /// Everything the scene needs is made in code and given to the GameManager's public CFG fields;
    /// all four areas, players and cameras are built whatever the screen count.
    /// </summary>
    public static GameManager Build(int screens, bool keyboard)
    {
        // Engine state is static, so it is emptied first or a second Build would add to the last
        // scene.
        Engine.Reset();
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.CFG_Number_Of_Screens = screens;
        manager.CFG_Enemy_0_Prefab = Enemy("Cube");
        manager.CFG_Enemy_1_Prefab = Enemy("Sphere");

        // Bullet and enemies are prefabs: kept out of the scene, they get no frames or collisions
        // and serve only as templates to clone.
        var bullet = Make("Bullet", "Untagged", Vector3.zero, 0.25f, true);
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<Player_Bullet>();
        var shockwave = new GameObject("Shockwave", true);

        for (int i = 0; i < 4; i++)
        {
            // Areas lie 1000 apart, far beyond the mobs' spawn circle, so they never meet.
            var origin = new GameObject("GameArea" + i);
            origin.transform.position = new Vector3(1000 * i, 0, 0);
            Make("Wall" + i, "Walls", origin.transform.position + new Vector3(5, 0, 0), 1);

            var player = Make("Player" + i, "Player", origin.transform.position, 0.5f);
            player.AddComponent<Rigidbody>();
            // The nose starts one unit along +Z, the player's first forward, and as a child it
            // moves and turns with the player.
            var nose = new GameObject("Nose" + i).transform;
            nose.position = player.transform.position + new Vector3(0, 0, 1);
            nose.parent = player.transform;
            var script = player.AddComponent<Player>();
            script.nose = nose;
            script.projectile = bullet;
            script.shootForce = 1000;
            player.AddComponent<FoW.FogOfWarUnit>();
            // Other players get the type named Player_N_Controller from the game's assembly, N
            // being the index.
            var controller = keyboard && i == 0 ? typeof(Controller)
                : keyboard && i == 3 ? typeof(Player_MouseKeyboard_Controller)
                : typeof(Player).Assembly.GetType("Player_" + i + "_Controller");
            var control = player.AddComponent(controller);
            // Controller types with no public shockwave field give null here and skip the set.
            controller.GetField("shockwave")?.SetValue(control, shockwave);

            var camera = new GameObject("Camera" + i) { tag = i == 0 ? "MainCamera" : "Untagged" };
            // Turned 90 degrees about X, the camera's forward goes from +Z to -Y, looking straight
            // down.
            camera.transform.rotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
            var follow = camera.AddComponent<FollowTarget>();
            follow.target = player.transform;
            camera.transform.position = player.transform.position + follow.offset;

            // Fields are set by name because the name carries the index; a name that is no public
            // field makes GetField null and throws.
            Set(manager, "CFG_GameArea_" + i + "_SpawnOrigin", origin);
            Set(manager, "CFG_Player_" + i, player);
            Set(manager, "CFG_Camera_GameArea_" + i, camera.AddComponent<Camera>());
        }
        return manager;
    }

    static void Set(GameManager manager, string field, object value) => typeof(GameManager).GetField(field).SetValue(manager, value);

    public static Camera CameraOf(GameManager manager, int screen) => (Camera)typeof(GameManager).GetField("CFG_Camera_GameArea_" + screen).GetValue(manager);

    static GameObject Make(string name, string tag, Vector3 position, float radius, bool prefab = false)
    {
        var obj = new GameObject(name, prefab) { tag = tag };
        obj.transform.position = position;
        obj.AddComponent<Collider>().radius = radius;
        return obj;
    }

    static GameObject Enemy(string name)
    {
        var enemy = Make(name, "Enemy", Vector3.zero, 0.5f, true);
        enemy.AddComponent<Mob>();
        return enemy;
    }

    /// <summary>
    /// Plays one line, "N name=value ... button ... mouse=x,y": N frames with those axes held, the
    /// buttons down on the first frame and the pointer moved. False for a line it can't read.
    /// </summary>
    public static bool Play(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Zero frames is accepted: input is set and cleared with no frame run, leaving only a
        // pointer move.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
            return false;

        var axes = new Dictionary<string, float>();
        var buttons = new List<string>();
        Vector3? mouse = null;
        foreach (var word in words.Skip(1))
        {
            var pair = word.Split('=');
            var xy = pair.Length == 2 ? pair[1].Split(',') : null;
            // A word with no '=' is a button; "mouse" needs two numbers, any other name one, e.g.
            // "3 Horizontal1=1 Right_bumper0 mouse=960,540" holds Horizontal1 at 1 for 3 frames
            // with Right_bumper0 down and the pointer at (960, 540).
            if (pair.Length == 1)
                buttons.Add(word);
            else if (pair[0] == "mouse" && xy?.Length == 2 && Number(xy[0], out float x) && Number(xy[1], out float y))
                mouse = new Vector3(x, y, 0);
            else if (xy?.Length == 1 && Number(pair[1], out float value))
                axes[pair[0]] = value;
            else
                return false;
        }

        foreach (var axis in axes)
            Input.axes[axis.Key] = axis.Value;
        // Buttons are down on the first frame only, because each Frame empties buttonsDown at its
        // end.
        Input.buttonsDown.UnionWith(buttons);
        Input.mousePosition = mouse ?? Input.mousePosition;
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        Input.axes.Clear();
        Input.buttonsDown.Clear();
        return true;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" a half in any locale.
    /// </summary>
    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
}
