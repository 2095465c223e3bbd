/*
 * Gives static access to the local player's camera, set when that player starts locally.
 */
using UnityEngine;
using Mirror;

public class PlayerCamera : NetworkBehaviour
{
    public static PlayerCamera inst;

    public Camera cam;

    public override void OnStartLocalPlayer()
    {
        inst = this;
    }
}
