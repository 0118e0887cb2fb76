using System;
using System.Buffers.Binary;
using System.IO;

namespace NetEngine
{
    /// <summary>
    /// One network message: its id and its protobuf body.
    /// </summary>
    public class MSGProtoBuf
    {
        public int MsgId;
        public byte[] Bytes;
    }

    /// <summary>
    /// Frame of a message on the TCP stream, shared by the client and the server: a 4-byte big-endian length of
    /// what follows, the 4-byte big-endian message id, then the protobuf body.
    /// </summary>
    public static class MsgFrame
    {
        public static void Write(Stream aStream, int nMsgId, byte[] aData)
        {
            byte[] a_aFrame = new byte[8 + aData.Length];
            BinaryPrimitives.WriteInt32BigEndian(a_aFrame, 4 + aData.Length);
            BinaryPrimitives.WriteInt32BigEndian(a_aFrame.AsSpan(4), nMsgId);
            aData.CopyTo(a_aFrame, 8);
            aStream.Write(a_aFrame, 0, a_aFrame.Length);
            aStream.Flush();
        }

        /// <summary>
        /// Reads the next frame; null when the stream ends.
        /// </summary>
        public static MSGProtoBuf Read(Stream aStream)
        {
            byte[] a_aHead = new byte[4];
            if (aStream.ReadAtLeast(a_aHead, 4, false) < 4)
                return null;
            int nLen = BinaryPrimitives.ReadInt32BigEndian(a_aHead);
            if (nLen < 4)
                throw new InvalidDataException("bad frame length " + nLen);
            byte[] a_aBody = new byte[nLen];
            if (aStream.ReadAtLeast(a_aBody, nLen, false) < nLen)
                return null;
            return new MSGProtoBuf { MsgId = BinaryPrimitives.ReadInt32BigEndian(a_aBody), Bytes = a_aBody[4..] };
        }
    }
}
