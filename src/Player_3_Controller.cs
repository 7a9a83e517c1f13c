/*
 * Controls the Player with the axes suffixed 3. It writes velocity from the left stick each frame
 * and sets facing from the right stick, while the trigger and bumpers trigger shooting, swapping
 * and the shockwave through Player, which holds the cooldowns.
 */
using UnityEngine;

public class Player_3_Controller : MonoBehaviour
{
    Player ParentPlayer { get; set; }

    private float movex;
    private float movez;
    private float turnx;
    private float turnz;
    public GameObject shockwave;

    void Start()
    {
        ParentPlayer = gameObject.GetComponent<Player>();
    }

    void Update()
    {
        if (ParentPlayer.IsPlayerDead)
            return;

        // Rounding means only raw values below -0.5 fire.
        if (Mathf.Round(Input.GetAxisRaw("R23")) < 0)
            ParentPlayer.Shoot();

        movez = Input.GetAxis("Vertical3") * ParentPlayer.playerspeed;
        movex = Input.GetAxis("Horizontal3") * ParentPlayer.playerspeed;

        GetComponent<Rigidbody>().velocity = new Vector3(movex, 0, movez);

        turnx = Input.GetAxis("Right_analog_x3");
        turnz = Input.GetAxis("Right_analog_z3");
        float angle = 0;

        float deadzone = 0.2f;
        if (Mathf.Abs(turnx) < deadzone)
            turnx = 0;

        if (Mathf.Abs(turnz) < deadzone)
            turnz = 0;

        // The 0.2 deadzone is checked per axis. Atan2(x, z) with x 0 and z -1 gives 180, applied
        // about Vector3.down, and when both axes are zeroed the rotation is left unchanged.
        if (turnx != 0 || turnz != 0)
        {
            angle = Mathf.Atan2(turnx, turnz) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.down);
        }

        if (Input.GetButtonDown("Right_bumper3"))
            ParentPlayer.Swap();

        // A false result from Shockwave means it was blocked or the player is dead, so no effect
        // is created.
        if (Input.GetButtonDown("Left_bumper3") && ParentPlayer.Shockwave()) {
            Instantiate(shockwave, transform.position, transform.rotation);
        }
    }
}
