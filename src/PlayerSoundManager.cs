/*
 * Plays the hit sound with volume scaled by damage, either directly or through a TargetRpc to one
 * connection; inst is the last instance woken.
 */
using UnityEngine;
using Mirror;

public class PlayerSoundManager : NetworkBehaviour
{
    public AudioSource source;
    public AudioClip hitsound;

    public static PlayerSoundManager inst;

    void Awake()
    {
        inst = this;
    }

    [TargetRpc]
    public void RPC_Hitsound(NetworkConnection conn, int dmg)
    {
        PlayHitSound(dmg);
    }

    public static void PlayHitSound(int damage)
    {
        // Volume is damage over 100, so 25 damage plays at 0.25.
        inst.source.PlayOneShot(inst.hitsound, damage / 100f);
    }
}
