// Photon PUN 2 online server: a plain stand-in inside the program (for Photon PUN's client, a small working replacement). It holds the rooms for this one client; no network.
using System;
using System.Collections.Generic;

namespace Photon.Realtime
{
    internal static class StandInServer
    {
        internal static readonly List<Room> Rooms = new List<Room>();
        internal static bool Connected;   // online connection to the master server

        /// <summary>A fixed simulated round trip, in ms.</summary>
        internal static int RoundTripTime { get { return Connected ? 40 : 0; } }

        internal static Room FindRandom()
        {
            foreach (var room in Rooms)
                if (room.IsOpen && room.IsVisible && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers)) return room;
            return null;
        }

        internal static Room Create(string name, RoomOptions options)
        {
            var room = new Room(string.IsNullOrEmpty(name) ? Guid.NewGuid().ToString() : name, options);
            Rooms.Add(room);
            return room;
        }

        /// <summary>Puts the player in the room with the next actor number; the first one in is the master.</summary>
        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = ++room.lastActor;
            room.Players[player.ActorNumber] = player;
            if (room.MasterClientId == 0) room.MasterClientId = player.ActorNumber;
        }

        internal static void Leave(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            player.ActorNumber = -1;
            if (room.Players.Count == 0) Rooms.Remove(room);
        }

        internal static void Reset() { Rooms.Clear(); Connected = false; }
    }
}
