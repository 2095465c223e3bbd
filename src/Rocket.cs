/*
 * Moves a spawned rocket on the server, detects what it hits, and resolves the blast. Each server
 * frame, Update advances the rocket along its forward axis and sweeps a ray over the distance just
 * travelled. Any of three events leads to Explode: a non-trigger hit that is neither the rocket
 * nor its owner's collider, a non-trigger contact reported through OnTriggerEnter, or ten seconds
 * of flight. Explode disarms the rocket, damages every other player in range, sends each player a
 * targeted RPC with a knockback velocity, and destroys the object a second later.
 */
using System.Threading.Tasks;
using UnityEngine;
using Mirror;

public class Rocket : NetworkBehaviour
{
    public bool armed = true;
    public NetworkConnection Owner;
    public const float rocketSpeed = 50;
    public const int rocketDmg = 100;
    public const float explosionRange = 5;
    public const float directRange = 0.75f;
    public const float explosionPush = 25;

    /// <summary>
    /// Lifetime cap in milliseconds, compared against lifetimeMS; 10000 means the rocket explodes
    /// after ten seconds of flight.
    /// </summary>
    int lifeLimit = 10000;
    Vector3 lastPos;
    float lifetimeMS = 0;

    public ParticleSystem ps;
    public GameObject explosion;

    [ServerCallback]
    void Update()
    {
        if (!NetworkServer.active) { return; }
        if(armed == false) { return; }
        else
        {
            lastPos = transform.position;
            transform.position += transform.forward * Time.deltaTime * rocketSpeed;

            //Raycast to make sure that translate and collider or collider.collider doesnt overlap and cause misdetection
            RaycastHit hit;
            // At 50 units per second a single frame can skip past thin colliders, so the whole
            // segment from the old position to the new one is ray-tested, with the step distance
            // as its length.
            bool surfaceEnter = Physics.Raycast(lastPos, (transform.position - lastPos).normalized, out hit, Vector3.Distance(transform.position, lastPos));
            if (surfaceEnter)
            {
                if(hit.collider.gameObject != gameObject)
                {
                    if (!hit.collider.isTrigger)
                    {
                        if(!hit.collider.Equals(Owner.identity?.gameObject.GetComponent<Collider>()))
                        {
                            transform.position = hit.point;
                            Explode();
                        }
                    }
                }
            }

            //Lifespan
            lifetimeMS += Time.deltaTime * 1000;
            if (lifetimeMS > lifeLimit)
            {
                Explode();
            }
        }
    }

    [ServerCallback]
    void OnTriggerEnter(Collider other)
    {
        if(!NetworkServer.active) { return; }
        if (armed == false) { return; }

        if (!other.isTrigger)
        {
            if (!other.Equals(Owner.identity?.gameObject.GetComponent<Collider>()))
            {
                Explode();
            }
        }
    }

    public async void Explode()
    {
        if (!NetworkServer.active) { return; }
        Debug.Log("Exploded");
        // Clearing armed first makes Update and OnTriggerEnter ignore the rocket for the second it
        // lingers before being destroyed.
        armed = false;

        //Damage
        Vector3 pos = transform.position;
        foreach (NetworkConnection playerConnection in NetworkManagerDM.Players)
        {
            GameObject player = playerConnection.identity.gameObject;
            float dist = Vector3.Distance(player.transform.position, pos);

            //SplashDMG
            if (dist < explosionRange)
            {
                //Dont damage self
                if (player != Owner.identity?.gameObject)
                {
                    //DirectDMG
                    if (dist < directRange)
                    {
                        player.GetComponent<PlayerHealth>().DAMAGE(rocketDmg);
                        PlayerSoundManager.inst.RPC_Hitsound(Owner, rocketDmg);
                    }
                    else
                    {
                        // Damage falls off linearly with distance: at 2.5 units, 100 * (1 - 2.5 /
                        // 5) = 50, truncated to an int.
                        int dmg = (int)(rocketDmg * (1f - (dist / explosionRange)));
                        player.GetComponent<PlayerHealth>().DAMAGE(dmg);
                        PlayerSoundManager.inst.RPC_Hitsound(Owner, dmg);
                        Debug.Log(dmg);
                    }

                }

                //Rb Knockback
                
                Vector3 knockback = player.transform.position - pos;
                // This sits outside the self-damage check, so the owner is pushed too; at 2.5
                // units the push is 25 * (1 - 0.5) = 12.5 along the direction away from the blast.
                RPC_HitByExplosion(playerConnection, knockback.normalized * explosionPush * (1 - (knockback.magnitude / explosionRange)));
                
            }
            else
            {
                // Players out of range still get the RPC, with zero velocity, so their client
                // plays the explosion effect.
                RPC_HitByExplosion(playerConnection, Vector3.zero);
            }
        }
        await Task.Delay(1000);
        NetworkServer.Destroy(gameObject);
    }

    [TargetRpc]
    void RPC_HitByExplosion(NetworkConnection conn, Vector3 velocityAdd)
    {
        Debug.Log("RPC_EXPLODE");
        // The particle system is detached before the children are deactivated, so particles it has
        // already emitted stay visible.
        ps.transform.parent = null;
        ps.Stop();
        foreach(Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
        Instantiate(explosion, ps.transform.position, Quaternion.identity);

        // Grounded players take half the push; for example, 12.5 becomes 6.25.
        float multiplier = PlayerMovement.inst.grounded ? 0.5f : 1f;
        PlayerMovement.inst.velocity += velocityAdd * multiplier;
    }
}
