/*
 * Applies the same movement and right-stick facing as the numbered controllers, reading the axes
 * suffixed 3. It calls only Shoot on the Player and reads no swap or shockwave input.
 */
using UnityEngine;

public class Player_MouseKeyboard_Controller : MonoBehaviour
{

    Player ParentPlayer { get; set; }
    private float movex;
    private float movez;
    private float turnx;
    private float turnz;

    void Start()
    {
        ParentPlayer = gameObject.GetComponent<Player>();
    }

    void Update()
    {
        if (ParentPlayer.IsPlayerDead)
            return;

        if (Mathf.Round(Input.GetAxisRaw("R23")) < 0)
            ParentPlayer.Shoot();

        movez = Input.GetAxis("Vertical3") * ParentPlayer.playerspeed;
        movex = Input.GetAxis("Horizontal3") * ParentPlayer.playerspeed;

        // Velocity is overwritten every frame, so stick input replaces any physics push.
        GetComponent<Rigidbody>().velocity = new Vector3(movex, 0, movez);

        turnx = Input.GetAxis("Right_analog_x3");
        turnz = Input.GetAxis("Right_analog_z3");
        float angle = 0;

        float deadzone = 0.2f;
        if (Mathf.Abs(turnx) < deadzone)
            turnx = 0;

        if (Mathf.Abs(turnz) < deadzone)
            turnz = 0;

        // Values under 0.2 on an axis count as zero, and a centred stick keeps the last rotation.
        if (turnx != 0 || turnz != 0)
        {
            angle = Mathf.Atan2(turnx, turnz) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.down);
        }
    }
}
