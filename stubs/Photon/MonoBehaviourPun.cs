// Photon PUN 2 (MonoBehaviourPun, MonoBehaviourPunCallbacks, UtilityScripts): a small working replacement of Photon PUN's client; the online server is a plain stand-in inside the program (StandInServer.cs).
using System;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
        [NonSerialized] PhotonView pvCache;

        public PhotonView photonView
        {
            get { if (pvCache == null) pvCache = PhotonView.Get(this); return pvCache; }
        }
    }

    /// <summary>Registers itself for PUN's callbacks (and IOnEventCallback) while enabled.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() { PhotonNetwork.AddCallbackTarget(this); }
        public virtual void OnDisable() { PhotonNetwork.RemoveCallbackTarget(this); }

        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
    }
}

namespace Photon.Pun.UtilityScripts
{
    /// <summary>Smooths a remote object's movement; with one client there is nothing remote to smooth.</summary>
    public class SmoothSyncMovement : MonoBehaviourPun { }
}
