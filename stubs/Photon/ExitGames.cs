// Photon PUN 2 (ExitGames.Client.Photon): a small working replacement of Photon PUN's client; the online server is a plain stand-in inside the program (StandInServer.cs).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: reading a missing key gives null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }

        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        internal Hashtable Copy()
        {
            var copy = new Hashtable(Count);
            foreach (var pair in this) copy.Add(pair.Key, pair.Value);
            return copy;
        }

        /// <summary>Merges the changes in: a null value removes the key, as Photon's properties do.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null) return;
            foreach (var pair in changes)
            {
                if (pair.Value == null) Remove(pair.Key);
                else base[pair.Key] = pair.Value;
            }
        }
    }

    public class EventData
    {
        public byte Code;
        public object CustomData;
        public int Sender;
    }

    public struct SendOptions
    {
        public bool Reliability { get; set; }
    }

    public class PhotonPeer
    {
        /// <summary>Round trip time in ms, answered by the stand-in server (0 while not connected online).</summary>
        public int RoundTripTime { get { return global::Photon.Realtime.StandInServer.RoundTripTime; } }
    }
}
