/*
 * Holds a player's combat state: shooting, screen swapping and a shockwave. Each action is gated
 * by its own blocked flag, which Invoke clears after a cooldown read from GameManager. Touching an
 * Enemy trigger kills the player and stops every action. While the player is alive, Update keeps
 * the fog-of-war vision radius in step with the player's current screen.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Transform nose;
    public GameObject projectile;
    public float shootForce;

    /// <summary>
    /// Each flag is set when its action fires and cleared by UnBlock, UnSwap or UnShock. Invoke
    /// calls those methods by name, so renaming them ends the cooldowns.
    /// </summary>
    bool shootBlocked, swapBlocked, shockBlocked;
    float shockForce = 5;

    public float playerspeed { get; set; }
    public bool IsPlayerDead { get; set; }

    /// <summary>
    /// VisionRadius reads and writes this component, so it must not be used before Start assigns
    /// it.
    /// </summary>
    private FoW.FogOfWarUnit fowUnit { get; set; }
    public float VisionRadius
    {
        get => fowUnit.radius;
        set => fowUnit.radius = value;
    }

    void Start()
    {
        playerspeed = GameManager.Singleton.CFG_Default_PlayerSpeed;
        fowUnit = gameObject.GetComponent<FoW.FogOfWarUnit>();
        VisionRadius = GameManager.Singleton.CFG_Default_Screen_VisionRadius;
    }

    void Update()
    {
        if (IsPlayerDead)
            return;

        // Re-read every frame so the radius follows whichever screen GameManager currently reports
        // for this player.
        var screenSettings = GameManager.Singleton.Current_ScreenConfiguration[
            (int)GameManager.Singleton.GetPlayerScreen(this.gameObject)];
            
        VisionRadius = screenSettings.VisionRadius;
    }


    public void Shoot()
    {
        if (shootBlocked || IsPlayerDead)
            return;

        shootBlocked = true;

        var bullet = Instantiate(projectile, nose.position, nose.rotation);
        bullet.GetComponent<Rigidbody>().AddForce(nose.forward * shootForce);

        Invoke("UnBlock", GameManager.Singleton.CFG_Player_Shoot_Cooldown);
    }

    void UnBlock()
    {
        shootBlocked = false;
    }

    void UnSwap()
    {
        swapBlocked = false;
    }

    void UnShock()
    {
        shockBlocked = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            IsPlayerDead = true;
            GameManager.Singleton.PlayerDeath(this.gameObject);
            // Zeroing velocity stops the body, since the controllers stop writing velocity once
            // IsPlayerDead is set.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    public void Swap()
    {
        if (swapBlocked || IsPlayerDead)
            return;

        swapBlocked = true;

        GameManager.Singleton.SwapPlayers(this.gameObject);

        Invoke("UnSwap", GameManager.Singleton.CFG_Player_SwapScreen_Cooldown);
    }

    // Returns whether the shockwave fired, so the controller shows its effect only then.
    public bool Shockwave()
    {
        if (shockBlocked || IsPlayerDead)
            return false;

        shockBlocked = true;

        // Every collider in the sphere is checked, but only Enemy-tagged ones are detached and
        // destroyed.
        Collider[] hitColliders = Physics.OverlapSphere(gameObject.transform.position, GameManager.Singleton.CFG_Player_ShockWave_Radius);
        for (int i = 0; i <= hitColliders.GetUpperBound(0); i++)
        {
            if (hitColliders[i].tag == "Enemy")
            {
                hitColliders[i].transform.parent = null;
                Destroy(hitColliders[i].transform.gameObject);
            }
        }

        Invoke("UnShock", GameManager.Singleton.CFG_Player_ShockWave_Cooldown);
        return true;
    }

}
