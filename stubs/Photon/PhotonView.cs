// Photon PUN 2 (PhotonView, RPCs, serialization types): a small working replacement of Photon PUN's client; the online server is a plain stand-in inside the program (StandInServer.cs).
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    /// <summary>
    /// PUN's PhotonMessageInfo also carries the server send time; this one holds only the sender
    /// and the view.
    /// </summary>
    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        internal PhotonMessageInfo(Player sender, PhotonView view) { Sender = sender; photonView = view; }
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>With one client nothing is ever serialized; kept for the observers' signatures.</summary>
    public class PhotonStream
    {
        readonly Queue<object> data = new Queue<object>();
        internal PhotonStream(bool write) { IsWriting = write; }
        public bool IsWriting { get; private set; }
        public bool IsReading { get { return !IsWriting; } }
        public void SendNext(object obj) { data.Enqueue(obj); }
        public object ReceiveNext() { return data.Count > 0 ? data.Dequeue() : null; }
    }

    public class PhotonView : MonoBehaviour
    {
        int viewID;
        internal int ownerActorNr;   // 0: a scene/room object, controlled by the master client
        [NonSerialized] object[] instantiationData;

        public int ViewID { get { return viewID; } set { viewID = value; } }
        public int OwnerActorNr { get { return ownerActorNr; } }
        public object[] InstantiationData { get { return instantiationData; } internal set { instantiationData = value; } }

        public Player Owner
        {
            get
            {
                if (ownerActorNr == 0) return null;
                if (ownerActorNr == PhotonNetwork.LocalPlayer.ActorNumber) return PhotonNetwork.LocalPlayer;
                return PhotonNetwork.CurrentRoom != null ? PhotonNetwork.CurrentRoom.GetPlayer(ownerActorNr) : null;
            }
        }

        public bool IsMine
        {
            get
            {
                return PhotonNetwork.OfflineMode
                    || (ownerActorNr != 0 && ownerActorNr == PhotonNetwork.LocalPlayer.ActorNumber)
                    || (ownerActorNr == 0 && PhotonNetwork.IsMasterClient);
            }
        }

        /// <summary>
        /// Looks only on the same GameObject; PUN's PhotonView.Get also searches the parents.
        /// </summary>
        internal static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

        /// <summary>Calls the [PunRPC] method on this GameObject's components when the target includes the local player (the only one present).</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            bool local = target == RpcTarget.All || target == RpcTarget.AllBuffered || target == RpcTarget.AllViaServer
                      || target == RpcTarget.AllBufferedViaServer || (target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient);
            // AllViaServer and AllBufferedViaServer run at once here, while in PUN the local call
            // waits for the server's echo; buffered targets store nothing for later joiners.
            if (local) ExecuteRpc(methodName, parameters ?? new object[0]);
        }

        void ExecuteRpc(string methodName, object[] args)
        {
            bool found = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                object[] callArgs;
                MethodInfo method = FindRpc(mb.GetType(), methodName, args, out callArgs);
                if (method == null) continue;
                found = true;
                method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
            }
            if (!found)
                Debug.LogError("PhotonView with ID " + viewID + " has no (non-static) method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + args.Length);
        }

        // Most-derived declaration first; a trailing PhotonMessageInfo parameter is filled in.
        MethodInfo FindRpc(Type type, string name, object[] args, out object[] callArgs)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                    if (ps.Length != args.Length && !withInfo) continue;
                    bool match = true;
                    for (int i = 0; i < args.Length && match; i++)
                    {
                        Type p = ps[i].ParameterType;
                        match = args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]);
                    }
                    if (!match) continue;
                    callArgs = args;
                    if (withInfo)
                    {
                        callArgs = new object[args.Length + 1];
                        Array.Copy(args, callArgs, args.Length);
                        callArgs[args.Length] = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this);
                    }
                    return m;
                }
            }
            callArgs = null;
            return null;
        }
    }
}
