/*
 * Shotgun weapon that fires ten hitscan rays per shot through points on a plane in front of the
 * camera, each dealing dmg through the shared DamageCast.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class Shotgun : Weapon
{
    public GameObject shotgunModelReference;

    [Header("Settings")]
    public float planeDist;
    public int dmg;

    public override float WeaponCooldown => 0.75f;

    public override void WeaponNotAuthorized()
    {
        base.WeaponNotAuthorized();
        Destroy(shotgunModelReference);
    }

    //Equip
    public override void EQUIP()
    {
        base.EQUIP();
        shotgunModelReference.SetActive(true);
    }

    public override void UNEQUIP()
    {
        base.UNEQUIP();
        shotgunModelReference.SetActive(false);
    }

    public override void FIRE1()
    {
        base.FIRE1();
        //Plane
        Vector3 forw = PlayerCamera.inst.cam.transform.forward;
        Vector3 up = PlayerCamera.inst.cam.transform.up;
        Vector3 right = PlayerCamera.inst.cam.transform.right;
        var list = new List<Vector3>();
        Vector3 center = PlayerCamera.inst.cam.transform.position + forw * planeDist;
        list.Add(center);

        float angle = 40;
        // Nine points at 0, 40, ..., 320 degrees form a unit circle around the centre, so with
        // planeDist 5 the outer rays spread about atan(1/5), roughly 11 degrees, from the centre
        // ray.
        for(int i = 0; i < 9; i++)
        {
            float ang = i * angle;
            Vector3 point = center + Mathf.Sin(ang * Mathf.Deg2Rad) * up + Mathf.Cos(ang * Mathf.Deg2Rad) * right;
            list.Add(point);
        }

        //List to rays
        foreach (Vector3 p in list)
        {
            Vector3 dir = (p - PlayerCamera.inst.cam.transform.position).normalized;
            // Each ray is resolved separately, so a target struck by all ten rays takes ten times
            // dmg.
            DamageCast(new Ray(PlayerCamera.inst.cam.transform.position, dir), dmg);
        }
    }
}
