// Stand-in for XNA's Microsoft.Xna.Framework.Net (Xbox LIVE sessions), which MonoGame does not
// have. PacketWriter writes to memory; there is no network session, so no gamer can send.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public void Write(Vector2 value)
        {
            Write(value.X);
            Write(value.Y);
        }

        public void Write(Vector4 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
            Write(value.W);
        }
    }

    public enum SendDataOptions
    {
        None,
        Reliable,
    }

    public class LocalNetworkGamer
    {
        internal LocalNetworkGamer() { }

        public void SendData(PacketWriter data, SendDataOptions options)
        {
            throw new InvalidOperationException("There is no network session to send to.");
        }
    }
}
