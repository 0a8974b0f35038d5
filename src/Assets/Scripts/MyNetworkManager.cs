/*
 * Server-side NetworkManager subclass that notifies the game manager whenever a client
 * disconnects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;

public class MyNetworkManager : NetworkManager
{
    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        // Runs before the base Mirror handler cleans up the connection.
        SpielManager.Instance.ClientDisconnect();
        base.OnServerDisconnect(conn);
    }
}
