/*
 * Each frame, moves the player by its velocity and checks whether ground lies within 0.6 below;
 * inst is the local player.
 */
using UnityEngine;
using Mirror;

public class PlayerMovement : NetworkBehaviour
{
    public static PlayerMovement inst;

    public bool grounded;
    public Vector3 velocity;

    public override void OnStartLocalPlayer()
    {
        inst = this;
    }

    void Update()
    {
        grounded = Physics.Raycast(transform.position, -transform.up, out _, 0.6f);
        transform.position += velocity * Time.deltaTime;
    }
}
