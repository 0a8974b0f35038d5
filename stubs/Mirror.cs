// Stand-in for Mirror: every peer lives in this process; a Harmony prefix carries Command, ClientRpc and TargetRpc calls to the right peer's object.
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Prefix never reads requiresAuthority, so any client may send any command. Mirror, by
        /// contrast, drops such commands from clients without authority over the object.
        /// </summary>
        public bool requiresAuthority = true;
    }

    public class ClientRpcAttribute : Attribute { }
    public class TargetRpcAttribute : Attribute { }

    public class NetworkConnection
    {
        internal NetworkManager manager;
    }

    public class NetworkConnectionToClient : NetworkConnection { }

    public class NetworkBehaviour : MonoBehaviour
    {
        internal NetworkManager manager => (NetworkManager)gameObject.scene.Find(typeof(NetworkManager));
        public bool isServer => NetworkManager.server != null && NetworkManager.server == manager;
        public bool isClient => manager?.connection != null;
    }

    public class NetworkManager : MonoBehaviour
    {
        internal static NetworkManager server;
        static Queue<(NetworkManager, Type, MethodBase, object[])> queue = new Queue<(NetworkManager, Type, MethodBase, object[])>();
        static bool delivering;
        static Harmony harmony;
        internal NetworkConnectionToClient connection;
        List<NetworkConnectionToClient> connections = new List<NetworkConnectionToClient>();

        public void StartHost()
        {
            server = this;
            StartClient();
        }

        public void StartClient()
        {
            Patch();
            connection = new NetworkConnectionToClient { manager = this };
            if (server != this)
                server?.connections.Add(connection);
        }

        public void StopClient()
        {
            NetworkConnectionToClient conn = connection;
            connection = null;
            if (conn == null)
                return;
            Debug.Log(gameObject.scene.name + ": client stopped");
            if (server == null)
                return;
            Scene before = SceneManager.GetActiveScene();
            SceneManager.SetActiveScene(server.gameObject.scene);
            server.OnServerDisconnect(conn);
            SceneManager.SetActiveScene(before);
        }

        public void StopHost()
        {
            foreach (NetworkConnectionToClient conn in connections.ToArray())
                conn.manager.StopClient();
            connection = null;
            server = null;
            Debug.Log(gameObject.scene.name + ": host stopped");
        }

        /// <summary>
        /// Only removes the connection from the list, unlike Mirror's NetworkManager, which also
        /// destroys that connection's player objects.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnectionToClient _conn) => connections.Remove(_conn);

        void Patch()
        {
            if (harmony != null)
                return;
            harmony = new Harmony("Mirror");
            HarmonyMethod prefix = new HarmonyMethod(typeof(NetworkManager).GetMethod(nameof(Prefix), BindingFlags.NonPublic | BindingFlags.Static));
            foreach (Type t in GetType().Assembly.GetTypes())
                if (t.IsSubclassOf(typeof(NetworkBehaviour)))
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(CommandAttribute)) || m.IsDefined(typeof(ClientRpcAttribute)) || m.IsDefined(typeof(TargetRpcAttribute)))
                            harmony.Patch(m, prefix);
        }

        static bool Prefix(object __instance, MethodBase __originalMethod, object[] __args)
        {
            if (delivering)
            {
                delivering = false;
                return true;
            }
            NetworkBehaviour caller = (NetworkBehaviour)__instance;
            void Send(NetworkManager _peer) => queue.Enqueue((_peer, caller.GetType(), __originalMethod, (object[])Copy(__args)));
            if (__originalMethod.IsDefined(typeof(CommandAttribute)))
            {
                ParameterInfo[] parameters = __originalMethod.GetParameters();
                if (parameters.Length > 0 && parameters[^1].ParameterType == typeof(NetworkConnectionToClient))
                    __args[^1] = caller.manager.connection;
                if (caller.isClient)
                    Send(server);
            }
            else if (__originalMethod.IsDefined(typeof(TargetRpcAttribute)))
            {
                // Only a call whose first argument is a connection is delivered. Mirror instead
                // sends a TargetRpc without a connection argument to the object's owner.
                if (__args[0] is NetworkConnection target)
                    Send(target.manager);
            }
            else if (caller.isServer)
            {
                Send(server);
                server.connections.ForEach(conn => Send(conn.manager));
            }
            return false;
        }

        static object Copy(object _value)
        {
            // Only arrays are copied; any other reference argument reaches the receiver as the
            // same object, while Mirror serializes every argument.
            if (!(_value is Array array))
                return _value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
                copy.SetValue(Copy(copy.GetValue(i)), i);
            return copy;
        }

        internal static void Deliver()
        {
            while (queue.Count > 0)
            {
                (NetworkManager peer, Type type, MethodBase method, object[] args) = queue.Dequeue();
                if (peer == null || peer.connection == null)
                    continue;
                Scene before = SceneManager.GetActiveScene();
                SceneManager.SetActiveScene(peer.gameObject.scene);
                delivering = true;
                try
                {
                    method.Invoke(peer.gameObject.scene.Find(type), args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                finally
                {
                    delivering = false;
                    SceneManager.SetActiveScene(before);
                }
            }
        }
    }
}
