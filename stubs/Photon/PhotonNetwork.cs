// Photon PUN 2 (Photon.Pun.PhotonNetwork): a small working replacement of Photon PUN's client; the online server is a plain stand-in inside the program (StandInServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static LoadBalancingClient NetworkingClient = new LoadBalancingClient();

        static bool offlineMode, connecting;
        static Room room;
        static int generation;   // bumped on disconnect/mode change: drops the reports still pending
        static List<Action> pending = new List<Action>();
        static readonly List<object> targets = new List<object>();
        static readonly Dictionary<int, int> lastViewIds = new Dictionary<int, int>();
        static PhotonHandler runner;

        public static Player LocalPlayer { get; private set; } = new Player("");
        public static string NickName { get { return LocalPlayer.NickName; } set { LocalPlayer.NickName = value; } }
        public static bool AutomaticallySyncScene { get; set; }
        public static bool IsConnected { get { return offlineMode || StandInServer.Connected; } }
        public static bool InRoom { get { return room != null; } }
        public static Room CurrentRoom { get { return room; } }
        public static bool IsMasterClient { get { return offlineMode || (room != null && room.MasterClientId == LocalPlayer.ActorNumber); } }

        public static Player[] PlayerList
        {
            get { return room == null ? new Player[0] : room.Players.Values.OrderBy(p => p.ActorNumber).ToArray(); }
        }

        /// <summary>Setting true makes the client "connected" at once and reports OnConnectedToMaster right away, as PUN does.</summary>
        public static bool OfflineMode
        {
            get { return offlineMode; }
            set
            {
                if (value == offlineMode) return;
                if (value && StandInServer.Connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
                generation++;
                connecting = false;
                offlineMode = value;
                if (value) ReportNow(cb => cb.OnConnectedToMaster());
                else if (room != null) { LeaveCurrentRoom(); ReportNow(cb => cb.OnLeftRoom()); }
            }
        }

        public static bool ConnectUsingSettings()
        {
            if (offlineMode) { OfflineMode = false; Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); }
            if (StandInServer.Connected || connecting) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected."); return false; }
            connecting = true;
            Later(() =>
            {
                connecting = false;
                StandInServer.Connected = true;
                ReportNow(cb => cb.OnConnected());
                Later(() => ReportNow(cb => cb.OnConnectedToMaster()));
            });
            return true;
        }

        public static void Disconnect()
        {
            if (offlineMode)
            {
                OfflineMode = false;
                ReportNow(cb => cb.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
                return;
            }
            if (!StandInServer.Connected && !connecting) return;
            generation++;
            connecting = false;
            if (room != null) LeaveCurrentRoom();
            StandInServer.Connected = false;
            Later(() => ReportNow(cb => cb.OnDisconnected(DisconnectCause.DisconnectByClientLogic)));
        }

        public static bool JoinRandomRoom()
        {
            if (!CanMatchmake("JoinRandomRoom")) return false;
            if (offlineMode) { EnterRoom(new Room("offline room", null), true); return true; }
            Later(() =>
            {
                Room found = StandInServer.FindRandom();
                if (found == null) ReportNow(cb => cb.OnJoinRandomFailed(32760, "No match found"));
                else EnterRoom(found, false);
            });
            return true;
        }

        /// <summary>
        /// typedLobby is ignored here, unlike PUN, which creates the room in that lobby.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            if (!CanMatchmake("CreateRoom")) return false;
            if (offlineMode) { EnterRoom(new Room(roomName ?? "offline room", roomOptions), true); return true; }
            Later(() => EnterRoom(StandInServer.Create(roomName, roomOptions), true));
            return true;
        }

        public static bool LeaveRoom()
        {
            if (room == null) { Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room."); return false; }
            LeaveCurrentRoom();
            if (offlineMode) ReportNow(cb => cb.OnLeftRoom());
            else Later(() => { ReportNow(cb => cb.OnLeftRoom()); Later(() => ReportNow(cb => cb.OnConnectedToMaster())); });
            return true;
        }

        public static void LoadLevel(string levelName)
        {
            // Only loads the scene on this client; unlike PUN, AutomaticallySyncScene is never
            // consulted and nothing is sent for other clients to follow.
            SceneManager.LoadScene(levelName);
        }

        public static int GetPing() { return NetworkingClient.LoadBalancingPeer.RoundTripTime; }

        /// <summary>
        /// The group argument is ignored here, unlike PUN, which puts the object's updates in that
        /// interest group.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (room == null) { Debug.LogError("Can not Instantiate before the client joined/created a room."); return null; }
            return Spawn(prefabName, position, rotation, data, LocalPlayer.ActorNumber);
        }

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (room == null) { Debug.LogError("Can not Instantiate before the client joined/created a room."); return null; }
            if (!IsMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
            return Spawn(prefabName, position, rotation, data, 0);
        }

        /// <summary>Delivers the event to the IOnEventCallback targets that the receiver group includes (only this client is present).</summary>
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!offlineMode && room == null) { Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room."); return false; }
            // RaiseEventOptions here holds only Receivers, so PUN's target actors, event caching
            // and interest groups are absent.
            ReceiverGroup receivers = raiseEventOptions == null ? ReceiverGroup.Others : raiseEventOptions.Receivers;
            bool local = receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && IsMasterClient);
            if (!local) return true;
            var data = new EventData { Code = eventCode, CustomData = eventContent, Sender = LocalPlayer.ActorNumber };
            if (offlineMode) DeliverEvent(data);
            else Later(() => DeliverEvent(data));
            return true;
        }

        public static void AddCallbackTarget(object target) { if (target != null && !targets.Contains(target)) targets.Add(target); }
        public static void RemoveCallbackTarget(object target) { targets.Remove(target); }

        /// <summary>host: forgets the connection, rooms, callback targets and pending reports (between runs).</summary>
        public static void Reset() // host
        {
            generation++;
            pending.Clear();
            targets.Clear();
            lastViewIds.Clear();
            offlineMode = connecting = false;
            room = null;
            AutomaticallySyncScene = false;
            LocalPlayer = new Player("");
            StandInServer.Reset();
        }

        // ---- internals

        static bool CanMatchmake(string op)
        {
            if (room != null) { Debug.LogError(op + " failed. Client is already in a room."); return false; }
            if (!offlineMode && !StandInServer.Connected) { Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster."); return false; }
            return true;
        }

        static void EnterRoom(Room r, bool created)
        {
            room = r;
            StandInServer.Enter(r, LocalPlayer);
            lastViewIds.Clear();
            if (created) ReportNow(cb => cb.OnCreatedRoom());
            ReportNow(cb => cb.OnJoinedRoom());
        }

        static void LeaveCurrentRoom()
        {
            StandInServer.Leave(room, LocalPlayer);
            room = null;
        }

        static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerActor)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null) { Debug.LogError("DefaultPool failed to load \"" + prefabName + "\". Make sure it's in a \"Resources\" folder."); return null; }
            bool wasActive = prefab.activeSelf;
            if (wasActive) prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab, position, rotation);
            if (wasActive) prefab.SetActive(true);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                int n;
                lastViewIds.TryGetValue(ownerActor, out n);
                lastViewIds[ownerActor] = ++n;
                view.ViewID = ownerActor * 1000 + n;
                view.ownerActorNr = ownerActor;
                view.InstantiationData = data;
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>Reports a callback: at once offline, on the next frame online (the stand-in server's answer).</summary>
        internal static void Report(Action<MonoBehaviourPunCallbacks> call)
        {
            if (offlineMode) ReportNow(call);
            else Later(() => ReportNow(call));
        }

        static void ReportNow(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (object t in targets.ToArray())
            {
                var cb = t as MonoBehaviourPunCallbacks;
                if (cb != null && targets.Contains(t)) call(cb);
            }
        }

        static void DeliverEvent(EventData data)
        {
            foreach (object t in targets.ToArray())
            {
                var target = t as IOnEventCallback;
                if (target == null || !targets.Contains(t) || (t is Object o && o == null)) continue;
                target.OnEvent(data);
            }
        }

        /// <summary>
        /// In PUN a callback comes whenever the server's answer arrives; here each deferred action
        /// runs on the next PhotonHandler update through RunPending, and is skipped if generation
        /// changed in between, so Disconnect() right after ConnectUsingSettings() drops its
        /// OnConnected.
        /// </summary>
        static void Later(Action action)
        {
            int gen = generation;
            if (runner == null)
            {
                var go = new GameObject("PhotonMono");
                runner = go.AddComponent<PhotonHandler>();
                Object.DontDestroyOnLoad(go);
            }
            pending.Add(() => { if (gen == generation) action(); });
        }

        internal static void RunPending()
        {
            if (pending.Count == 0) return;
            List<Action> now = pending;
            pending = new List<Action>();
            foreach (Action action in now)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>Hidden runner kept across scenes: delivers the reports PUN makes asynchronously, one frame later.</summary>
    internal sealed class PhotonHandler : MonoBehaviour
    {
        internal override void EngineUpdate() { PhotonNetwork.RunPending(); }
    }
}
