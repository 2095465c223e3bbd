/*
 * Lets any client request a tracer: the command needs no authority, the server rebroadcasts it to
 * all clients, and each client animates a trail from origin to hit point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

//Renders bullet-tracer at clients
public class TrailManager : NetworkBehaviour
{
    public TrailRenderer trail;
    public ParticleSystem impact;

    public static TrailManager inst;

    void Awake()
    {
        // Singleton access; the most recently awakened instance wins.
        inst = this;
    }

    [Command(requiresAuthority = false)]
    public void CMD_Trail(Vector3 origin, Vector3 hit, Vector3 hitnormal)
    {
        RPC_Trail(origin, hit, hitnormal);
    }

    [ClientRpc]
    public void RPC_Trail(Vector3 origin, Vector3 hit, Vector3 hitnormal)
    {
        StartCoroutine(SpawnTrail(origin, hit, hitnormal));
    }

    IEnumerator SpawnTrail(Vector3 origin, Vector3 hit, Vector3 hitnormal)
    {
        TrailRenderer t = Instantiate(trail, origin, Quaternion.identity);
        while (t.transform.position != hit)
        {
            t.transform.position = Vector3.MoveTowards(t.transform.position, hit, Time.deltaTime * 360f);
            yield return null;
        }
        // The trail travels at 360 units per second and, once it arrives, is destroyed after its
        // own fade time.
        Destroy(t.gameObject, t.time);
    }
}
