// Stand-in for the Mirror networking library, for one process: the host, server and client.
using UnityEngine;

namespace Mirror;

public class CommandAttribute : System.Attribute { public bool requiresAuthority = true; }
public class ClientRpcAttribute : System.Attribute { }
public class TargetRpcAttribute : System.Attribute { }
public class ServerCallbackAttribute : System.Attribute { }
public class NetworkIdentity : MonoBehaviour { }
public class NetworkConnection { public NetworkIdentity identity; }
public class NetworkConnectionToClient : NetworkConnection { }

public class NetworkBehaviour : MonoBehaviour
{
    public bool hasAuthority;
    public NetworkConnectionToClient connectionToClient;
    public virtual void OnStartLocalPlayer() { }
}

public static class NetworkServer
{
    public static bool active;
    public static NetworkConnectionToClient localConnection;
    /// <summary>
    /// Spawn does nothing in this stub, whereas Mirror's sends the object to the clients.
    /// </summary>
    public static void Spawn(GameObject obj) { }
    public static void Destroy(GameObject obj) => Object.Destroy(obj);
}

public class NetworkManager : MonoBehaviour
{
    public GameObject playerPrefab;

    public void StartHost()
    {
        NetworkServer.active = true;
        OnServerAddPlayer(NetworkServer.localConnection = new NetworkConnectionToClient());
    }

    public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        conn.identity = Instantiate(playerPrefab).GetComponent<NetworkIdentity>();
        bool local = conn == NetworkServer.localConnection;
        foreach (NetworkBehaviour b in conn.identity.GetComponents<NetworkBehaviour>())
        {
            (b.connectionToClient, b.hasAuthority) = (conn, local);
            if (local) b.OnStartLocalPlayer();
        }
    }
}
