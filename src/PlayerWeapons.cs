/*
 * On the local player, numbers the weapons in component order and swaps the equipped one when a
 * number key is pressed.
 */
using UnityEngine;
using Mirror;

public class PlayerWeapons : NetworkBehaviour
{
    Weapon[] weapons;

    public override void OnStartLocalPlayer()
    {
        weapons = GetComponents<Weapon>();
        for (int i = 0; i < weapons.Length; i++) { weapons[i].weaponSlot = i; }
    }

    void Update()
    {
        // hasAuthority is checked first, so copies that never ran OnStartLocalPlayer, and still
        // have weapons null, never read weapons.Length.
        for (int i = 0; hasAuthority && i < weapons.Length; i++)
        {
            // Key 1 selects slot 0, key 2 slot 1, and so on.
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
            {
                weapons[Weapon.equipped].UNEQUIP();
                Weapon.equipped = i;
                weapons[i].EQUIP();
            }
        }
    }
}
