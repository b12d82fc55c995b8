// Photon PUN 2 (Photon.Realtime): a small working replacement of Photon PUN's client; the online server is a plain stand-in inside the program (StandInServer.cs).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        None, ExceptionOnConnect, Exception, ServerTimeout, ClientTimeout,
        DisconnectByServerLogic, DisconnectByServerReasonUnknown, OperationNotAllowedInCurrentState, DisconnectByClientLogic
    }

    public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }

    public class TypedLobby
    {
        public string Name;
        public TypedLobby() { }
        public TypedLobby(string name) { Name = name; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
    }

    public class Player
    {
        internal Player(string nickName) { NickName = nickName; }

        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public bool IsLocal { get { return this == PhotonNetwork.LocalPlayer; } }
        public bool IsMasterClient
        {
            get { var room = PhotonNetwork.CurrentRoom; return room != null && room.MasterClientId == ActorNumber && room.Players.ContainsKey(ActorNumber); }
        }

        /// <summary>Merges the properties; in a room the change is reported by OnPlayerPropertiesUpdate.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            // There is no expectedProperties argument, so unlike PUN no compare-and-set is
            // possible.
            if (propertiesToSet == null) return false;
            CustomProperties.Merge(propertiesToSet);
            if (PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.Players.ContainsKey(ActorNumber))
            {
                var changed = propertiesToSet.Copy();
                PhotonNetwork.Report(cb => cb.OnPlayerPropertiesUpdate(this, changed));
            }
            return true;
        }

        public override string ToString() { return "#" + ActorNumber.ToString("00") + " '" + NickName + "'"; }
    }

    public class RoomInfo
    {
        public string Name { get; protected set; }
        public byte MaxPlayers { get; protected set; }
        /// <summary>
        /// A plain RoomInfo always reports 0 here; in PUN it carries the player count from the
        /// server's room list.
        /// </summary>
        public virtual int PlayerCount { get { return 0; } }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public Hashtable CustomProperties { get; } = new Hashtable();
    }

    public class Room : RoomInfo
    {
        internal int lastActor;

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            if (options != null) { MaxPlayers = options.MaxPlayers; IsOpen = options.IsOpen; IsVisible = options.IsVisible; }
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public override int PlayerCount { get { return Players.Count; } }
        public int MasterClientId { get; internal set; }

        public Player GetPlayer(int id) { Player p; return Players.TryGetValue(id, out p) ? p : null; }

        /// <summary>Merges the properties and reports OnRoomPropertiesUpdate.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null) return false;
            CustomProperties.Merge(propertiesToSet);
            if (PhotonNetwork.CurrentRoom == this)
            {
                var changed = propertiesToSet.Copy();
                PhotonNetwork.Report(cb => cb.OnRoomPropertiesUpdate(changed));
            }
            return true;
        }

        public override string ToString() { return "Room: '" + Name + "' " + (IsVisible ? "visible" : "hidden") + "," + (IsOpen ? "open" : "closed") + " " + MaxPlayers + "/" + PlayerCount + " players."; }
    }

    public class LoadBalancingPeer : PhotonPeer { }

    public class LoadBalancingClient
    {
        public LoadBalancingPeer LoadBalancingPeer { get; } = new LoadBalancingPeer();
    }
}
