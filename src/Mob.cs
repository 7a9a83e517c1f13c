/*
 * Steers an enemy straight at the player of its screen each frame. Speed and target are looked up
 * from GameManager by ScreenType on every read, so SetMobConfig should set ScreenType before the
 * first Update.
 */
using UnityEngine;

public class Mob : MonoBehaviour
{
    public Mob()
    {
    }

    public Enumerators.Mob_Types MobType { get; set; }
    public Enumerators.Screen_Types ScreenType { get; set; }

    public float MobSpeed
    {
        get => GameManager.Singleton.Current_ScreenConfiguration[(int)ScreenType].MobSpeed;
    }

    public GameObject Target
    {
        get => GameManager.Singleton.GetPlayer(ScreenType);
    }

    public void SetMobConfig(Enumerators.Mob_Types mobType, Enumerators.Screen_Types screenType)
    {
        MobType = mobType;
        ScreenType = screenType;
    }

    void Start()
    {
    }

    void Update()
    {
        transform.LookAt(Target.transform);
        // LookAt runs first, so forward already points at the target's current position when the
        // step is applied.
        transform.position += transform.forward * MobSpeed * Time.smoothDeltaTime;
    }
}
