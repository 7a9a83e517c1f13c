/*
 * Moves a rigidbody from the raw Horizontal and Vertical axes and turns it to face the mouse.
 * Update samples input into velocity, and FixedUpdate applies that velocity as a physics step.
 */
using UnityEngine;

public class Controller : MonoBehaviour {

    public float moveSpeed = 6;

    Rigidbody myRigidbody;
    Camera viewCamera;
    Vector3 velocity;

    void Start() {
        myRigidbody = GetComponent<Rigidbody>();
        viewCamera = Camera.main;
    }

    void Update() {
        LookAtMouseCursor();
        // Normalizing keeps diagonal speed at moveSpeed rather than about 1.41 times it.
        velocity = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical")).normalized * moveSpeed;
    }

    void FixedUpdate() {
        myRigidbody.MovePosition(myRigidbody.position + velocity * Time.fixedDeltaTime);
    }

    void LookAtMouseCursor() {
        Vector3 mousePos = viewCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, viewCamera.transform.position.y));
        // Adding the object's own height keeps the look target level, so it only turns about the
        // vertical axis.
        transform.LookAt(mousePos + Vector3.up * transform.position.y);
    }
}
