// The host's part: builds the scene, starts the game, plays the input lines (README.md).
using System.Linq;
using UnityEngine;
using Mirror;

static class Program
{
    /// <summary>
    /// Creates a named object and parents it, so that Instantiate copies it along with the parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static void Main()
    {
        // Objects made with new are only templates outside the scene, and only their Instantiate
        // copies update and collide.
        var ground = new GameObject("Ground").AddComponent<SphereCollider>();
        ground.radius = 1000;
        // A sphere of radius 1000 centred at y -1000.5 puts the top of the ground at y -0.5, just
        // under a player at the origin.
        Object.Instantiate(ground, new Vector3(0, -1000.5f, 0), Quaternion.identity);
        var rocket = new GameObject("Rocket").AddComponent<Rocket>();
        rocket.gameObject.AddComponent<NetworkIdentity>();
        var trigger = rocket.gameObject.AddComponent<SphereCollider>();
        (trigger.radius, trigger.isTrigger) = (0.25f, true);
        (rocket.ps, rocket.explosion) = (Child("RocketSmoke", rocket.gameObject).AddComponent<ParticleSystem>(), new GameObject("Explosion"));

        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<SphereCollider>();
        player.AddComponent<PlayerHealth>();
        player.AddComponent<PlayerMovement>();
        player.AddComponent<PlayerCamera>().cam = Child("Camera", player).AddComponent<Camera>();
        player.AddComponent<PlayerWeapons>();
        var shotgun = player.AddComponent<Shotgun>();
        (shotgun.planeDist, shotgun.dmg, shotgun.shotgunModelReference) = (10, 10, Child("ShotgunModel", player));
        shotgun.shootPosition = shotgun.shotgunModelReference.transform;
        var launcher = player.AddComponent<RocketLauncher>();
        (launcher.rocketPrefab, launcher.rocketLauncherModelReference) = (rocket.gameObject, Child("RocketLauncherModel", player));
        launcher.rocketLauncherModelReference.SetActive(false);
        player.AddComponent<Test_Gun>().modelPrefab = new GameObject("TestGunModel");
        player.AddComponent<WeaponVisuals>();

        var trails = new GameObject("TrailManager").AddComponent<TrailManager>();
        trails.trail = new GameObject("Trail").AddComponent<TrailRenderer>();
        trails.trail.time = 0.3f;
        Object.Instantiate(trails);
        var sounds = new GameObject("SoundManager").AddComponent<PlayerSoundManager>();
        (sounds.source, sounds.hitsound) = (sounds.gameObject.AddComponent<AudioSource>(), new AudioClip { name = "hitsound" });
        // Awake runs on this copy, so PlayerSoundManager.inst points at it.
        Object.Instantiate(sounds);
        // The scene copy of the manager replaces the template before StartHost, and StartHost
        // spawns the host's player from the template player.
        var manager = new GameObject("NetworkManager").AddComponent<NetworkManagerDM>();
        manager.playerPrefab = player;
        (manager = Object.Instantiate(manager)).StartHost();

        // Each input line is one command (key, fire, join, aim or wait) followed by up to three
        // numbers.
        for (string line; (line = System.Console.ReadLine()) != null;)
        {
            // The appended zeros give every word three numbers to parse: "wait" alone becomes
            // Run(0), which runs no frames.
            string[] words = (line + " 0 0 0 0").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            var numbers = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
            (Input.keyDown, Input.mouseButton) = (words[0] == "key" ? KeyCode.Alpha1 + (int)numbers.X - 1 : 0, words[0] == "fire");
            if (words[0] == "join")
            {
                // A fresh connection is not the host's local one, so the new player gets no
                // authority and no OnStartLocalPlayer.
                manager.OnServerAddPlayer(new NetworkConnectionToClient());
                NetworkManagerDM.Players[^1].identity.transform.position = numbers;
            }
            if (words[0] == "aim") { PlayerCamera.inst.cam.transform.eulerAngles = numbers; }
            // key and fire run a single frame, so the press lasts for exactly one Update pass.
            if (words[0] is "key" or "fire") { Engine.Frame(); }
            if (words[0] != "wait") { continue; }
            // Input is already cleared, so these frames run with no key or button held.
            Engine.Run(numbers.X);
            // Index 0 is the host's player, which StartHost added before any join.
            foreach (var (p, i) in NetworkManagerDM.Players.Select((c, i) => (c.identity, i)))
                Debug.Log($"player {i}: health {p.GetComponent<PlayerHealth>().health} at {p.transform.position}");
            Debug.Log("scene: " + string.Join(" ", Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.name)));
        }
    }
}
