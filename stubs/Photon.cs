// Stand-in for the Photon networking library: the current room and whether this player is the
// master client, both set by whoever plays the game's part.
using Photon.Realtime;

namespace Photon.Realtime
{
    public class Room
    {
        public Room(string name) => Name = name;

        public string Name { get; }
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        /// <summary>Null when not in a room (singleplayer).</summary>
        public static Room CurrentRoom { get; set; }
        public static bool IsMasterClient { get; set; }
    }
}
