// Stand-in for the game's server: what it keeps of a player.
extern alias LiteNetLibPackage;

using LiteNetLibPackage::LiteNetLib;
using SharedLogic.Core;

namespace GameServer
{
    public sealed class PlayerRecord
    {
        // The save, and the hash the client named it by; null until the first save.
        public SaveData Save;
        public int SaveHash;

        // The connection of the game that loaded this player last.
        public NetPeer Game;
    }
}
