/*
 * Base class for locally owned weapons. Update runs only for the weapon whose slot matches the
 * shared static equipped. It first waits out the swap delay, then the fire cooldown, and calls
 * FIRE1 while the left mouse button is held once the cooldown is below zero. Subclasses call
 * base.FIRE1 to restart the cooldown.
 */
using UnityEngine;
using Mirror;
using System.Threading.Tasks;

public class Weapon : NetworkBehaviour
{
    //Static
    public static int equipped = 0;
    public const float globalWeaponSwitchCooldown = 0.15f;
    [HideInInspector] public int weaponSlot = 0;
    [HideInInspector] public float cooldown = 0;
    [HideInInspector] public float swapCooldown = 0;
    public virtual float WeaponCooldown => 0.5f;

    [Header("Tracers")]
    public Transform shootPosition;
    

    protected async void Awake()
    {
        await Task.Delay(100);
        // After a 100 ms wait, copies owned by other clients run their cleanup hook and remove
        // this component, so only the owner's copy reads input.
        if (!hasAuthority)
        {
            WeaponNotAuthorized();
            Destroy(this);
            return;
        }
        WeaponAwake();
    }

    public virtual void WeaponAwake()
    {

    }

    public virtual void WeaponNotAuthorized()
    {

    }


    protected void Update()
    {
        if (equipped != weaponSlot || GameState.GamePaused || PlayerDeath.dead) { return; }

        if (swapCooldown > 0)
        {
            swapCooldown -= Time.deltaTime;
        }
        else if (cooldown < 0)
        {
            if (Input.GetMouseButton(0)) { FIRE1(); }
        }
        else
        {
            cooldown -= Time.deltaTime;
        }
    }

    public virtual void FIRE1()
    {
        cooldown = WeaponCooldown;
    }

    public virtual void EQUIP()
    {
        swapCooldown = globalWeaponSwitchCooldown;
    }

    public virtual void UNEQUIP()
    {
        // A cooldown reset to 0 is not below zero, so one more frame is spent decrementing before
        // the next shot is allowed.
        cooldown = 0;
    }


    protected void DamageCast(Ray ray, int damage)
    {
        RaycastHit rcast;
        if (Physics.Raycast(ray, out rcast))
        {
            //Prediction-Client
            TrailManager.inst.CMD_Trail(shootPosition.position, rcast.point, rcast.normal);

            // The tracer is sent on any hit, but damage applies only to tagged players other than
            // this weapon's own object.
            if (rcast.collider.CompareTag("Player") && rcast.collider.gameObject != gameObject)
            {
                rcast.collider.GetComponent<PlayerHealth>().DAMAGE(damage);
                PlayerSoundManager.PlayHitSound(damage);
            }
        }
    }
}
