/*
 * Destroys the bullet and an Enemy it hits, reporting the kill to GameManager by the mob's screen.
 * Walls destroy it at once, and any other contact schedules its removal after two seconds.
 */
using UnityEngine;

public class Player_Bullet : MonoBehaviour
{


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            Mob mob = other.gameObject.GetComponent<Mob>();
            // Enemy colliders without a Mob are not reported or destroyed here.
            if (mob != null)
            {
                GameManager.Singleton.MobDeath(mob.ScreenType);
                Destroy(gameObject);
                Destroy(other.gameObject);
            }
        }

        if (other.gameObject.tag == "Walls")
            Destroy(gameObject);
        else
            Destroy(gameObject, 2);


    }
}
