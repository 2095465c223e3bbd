/*
 * Networked behaviour with empty Start and Update methods.
 */
using UnityEngine;
using Mirror;

public class WeaponVisuals : NetworkBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }


}
