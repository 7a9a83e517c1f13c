// The example host: builds the scene, reads typed input a line at a time, runs the frames and
// prints what each screen shows.
using System;
using UnityStandardAssets.Utility;

public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument is the screen count, 2 to 4; a missing or other value prints the
        // usage line and exits with 1 before any scene exists.
        if (args.Length == 0 || !int.TryParse(args[0], out int screens) || screens < 2 || screens > 4)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- 2|3|4 [keyboard] < moves.txt");
            return 1;
        }

        // Only a second argument of exactly "keyboard" puts players 0 and 3 on the Controller and
        // Player_MouseKeyboard_Controller types; see Scene.Build.
        var manager = Scene.Build(screens, args.Length > 1 && args[1] == "keyboard");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped silently; a line Play rejects runs no frames and is echoed
            // back.
            if (line.Trim().Length == 0)
                continue;
            if (Scene.Play(line))
                Print(manager);
            else
                Console.WriteLine("cannot read, skipped: " + line);
        }
        return 0;
    }

    static void Print(GameManager manager)
    {
        Console.WriteLine(FormattableString.Invariant($"time {UnityEngine.Time.time:F2}"));
        // All four screens print, live or not, so an unused screen shows its camera off and its
        // player dead; spawn details need a configuration entry, which exists only for indexes
        // below its count.
        for (int i = 0; i < 4; i++)
        {
            var screen = (Enumerators.Screen_Types)i;
            var camera = Scene.CameraOf(manager, i);
            var player = manager.GetPlayer(screen).GetComponent<Player>();
            Console.WriteLine(FormattableString.Invariant(
                $"screen {i} {screen}: camera {(camera.enabled ? "on" : "off")} {camera.rect} size {camera.orthographicSize} follows {camera.GetComponent<FollowTarget>().target.gameObject.name}"));
            Console.WriteLine(FormattableString.Invariant(
                $"  player {player.gameObject.name} at {player.transform.position} facing {player.transform.forward}{(player.IsPlayerDead ? " dead" : "")}, vision {player.GetComponent<FoW.FogOfWarUnit>().radius}"));
            if (i < manager.Current_ScreenConfiguration.Count)
            {
                var config = manager.Current_ScreenConfiguration[i];
                Console.WriteLine(
                    $"  screen {(config.ScreenDead ? "dead" : "live")}, kills {config.MobKillCount}, mobs {manager.GetSpawnOrigin(screen).transform.childCount}, queued {config.SpawnQueue.Count}");
            }
        }
        // The bullet prefab sits outside the scene, so this counts only fired bullets.
        Console.WriteLine("bullets in flight: " + UnityEngine.Object.FindObjectsOfType<Player_Bullet>().Length);
    }
}
