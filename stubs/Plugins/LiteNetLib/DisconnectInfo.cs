// Stand-in for LiteNetLib (old API): LiteNetLib.DisconnectInfo, built from the LiteNetLib package's disconnect info.
extern alias LiteNetLibPackage;

using System;
using Package = LiteNetLibPackage::LiteNetLib;

namespace LiteNetLib
{
    public struct DisconnectInfo
    {
        public DisconnectReason Reason;

        internal DisconnectInfo(Package.DisconnectInfo info)
        {
            Reason = (DisconnectReason)Enum.Parse(typeof(DisconnectReason), info.Reason.ToString());
        }
    }
}
