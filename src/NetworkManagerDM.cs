/*
 * Extends player spawning so that each added connection is also recorded in a static list, in the
 * order players were added.
 */
using System.Collections.Generic;
using Mirror;

public class NetworkManagerDM : NetworkManager
{
    public static List<NetworkConnection> Players = new List<NetworkConnection>();

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        base.OnServerAddPlayer(conn);
        Players.Add(conn);
    }
}
