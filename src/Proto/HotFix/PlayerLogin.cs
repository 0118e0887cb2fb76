/*
 * Protobuf support for the player-login request and response. The file descriptor is built at
 * runtime from a FileDescriptorProto instead of embedded serialized bytes. Each message class
 * implements IMessage by hand around one proto3 field, number 1: ReqPlayerLogin_C2S holds a string
 * and ResPlayerLogin_S2C an int32. Writing, size calculation and parsing follow proto3 rules. A
 * field at its default value (empty string or 0) is not written, and unknown tags are skipped when
 * reading.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Proto.HotFix
{
    /// <summary>
    /// Descriptor of PlayerLogin.proto, built from its FileDescriptorProto: ReqPlayerLogin_C2S (string OpenId = 1),
    /// ResPlayerLogin_S2C (int32 Status = 1).
    /// </summary>
    public static class PlayerLoginReflection
    {
        /// <summary>
        /// Built once, during static initialization of this class, which happens before the first
        /// Descriptor lookup.
        /// </summary>
        public static readonly FileDescriptor Descriptor = Build();

        private static FileDescriptor Build()
        {
            FileDescriptorProto aFile = new FileDescriptorProto { Name = "PlayerLogin.proto", Package = "Proto.HotFix", Syntax = "proto3" };
            aFile.MessageType.Add(NewMessage("ReqPlayerLogin_C2S", "OpenId", FieldDescriptorProto.Types.Type.String));
            aFile.MessageType.Add(NewMessage("ResPlayerLogin_S2C", "Status", FieldDescriptorProto.Types.Type.Int32));
            // The file has no dependencies, so the single built FileDescriptor is element 0.
            return FileDescriptor.BuildFromByteStrings(new[] { aFile.ToByteString() })[0];
        }

        private static DescriptorProto NewMessage(string strName, string strField, FieldDescriptorProto.Types.Type eType)
        {
            DescriptorProto aMessage = new DescriptorProto { Name = strName };
            // In proto3, an Optional label with no oneof is a plain singular field. Every message
            // here uses field number 1.
            aMessage.Field.Add(new FieldDescriptorProto { Name = strField, JsonName = strField, Number = 1, Type = eType, Label = FieldDescriptorProto.Types.Label.Optional });
            return aMessage;
        }
    }

    public sealed class ReqPlayerLogin_C2S : IMessage<ReqPlayerLogin_C2S>
    {
        /// <summary>
        /// The parser builds an empty instance and then calls MergeFrom on it.
        /// </summary>
        private static readonly MessageParser<ReqPlayerLogin_C2S> _parser = new MessageParser<ReqPlayerLogin_C2S>(() => new ReqPlayerLogin_C2S());

        [System.Diagnostics.DebuggerNonUserCode]
        public static MessageParser<ReqPlayerLogin_C2S> Parser
        {
            get { return _parser; }
        }

        public ReqPlayerLogin_C2S()
        {
        }

        public MessageDescriptor Descriptor
        {
            // Index 0 matches the order in which Build added the messages.
            get { return PlayerLoginReflection.Descriptor.MessageTypes[0]; }
        }

        public void MergeFrom(ReqPlayerLogin_C2S other)
        {
            // Follows proto3 merge rules: an empty OpenId in other leaves this value unchanged.
            if (other != null && other.OpenId.Length != 0)
                OpenId = other.OpenId;
        }

        public ReqPlayerLogin_C2S Clone()
        {
            // Strings are immutable, so sharing the reference still yields an independent copy.
            return new ReqPlayerLogin_C2S { OpenId = OpenId };
        }

        public bool Equals(ReqPlayerLogin_C2S other)
        {
            return other != null && OpenId == other.OpenId;
        }

        public const int OpenIdFieldNumber = 1;
        private string openId_ = "";

        [System.Diagnostics.DebuggerNonUserCode]
        public string OpenId
        {
            get { return openId_; }
            // A null value throws ArgumentNullException. An absent value is represented by an
            // empty string.
            set { openId_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(CodedOutputStream output)
        {
            // An empty OpenId writes nothing, so a default message serializes to zero bytes.
            if (OpenId.Length != 0)
            {
                // The tag is (field 1 << 3) | wire type 2 (length-delimited) = 10.
                output.WriteRawTag(10);
                output.WriteString(OpenId);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (OpenId.Length != 0)
            {
                // One tag byte plus the length prefix and the UTF-8 bytes. For example, "abc"
                // takes 1 + 1 + 3 = 5 bytes.
                size += 1 + CodedOutputStream.ComputeStringSize(OpenId);
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of input, which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        OpenId = input.ReadString();
                        break;
                    default:
                        // Unknown fields are skipped and not stored, so re-serializing drops them.
                        input.SkipLastField();
                        break;
                }
            }
        }
    }

    public sealed class ResPlayerLogin_S2C : IMessage<ResPlayerLogin_S2C>
    {
        private static readonly MessageParser<ResPlayerLogin_S2C> _parser = new MessageParser<ResPlayerLogin_S2C>(() => new ResPlayerLogin_S2C());

        [System.Diagnostics.DebuggerNonUserCode]
        public static MessageParser<ResPlayerLogin_S2C> Parser
        {
            get { return _parser; }
        }

        public ResPlayerLogin_S2C()
        {
        }

        public MessageDescriptor Descriptor
        {
            get { return PlayerLoginReflection.Descriptor.MessageTypes[1]; }
        }

        public void MergeFrom(ResPlayerLogin_S2C other)
        {
            // A Status of 0 in other is treated as unset and does not overwrite.
            if (other != null && other.Status != 0)
                Status = other.Status;
        }

        public ResPlayerLogin_S2C Clone()
        {
            return new ResPlayerLogin_S2C { Status = Status };
        }

        public bool Equals(ResPlayerLogin_S2C other)
        {
            return other != null && Status == other.Status;
        }

        public const int StatusFieldNumber = 1;
        private int status_;

        [System.Diagnostics.DebuggerNonUserCode]
        public int Status
        {
            get { return status_; }
            set { status_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(CodedOutputStream output)
        {
            if (Status != 0)
            {
                // The tag is (field 1 << 3) | wire type 0 (varint) = 8.
                output.WriteRawTag(8);
                output.WriteInt32(Status);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (Status != 0)
            {
                // For example, Status 1 takes 1 + 1 = 2 bytes. A negative int32 is written as a
                // 10-byte varint, so it takes 11 bytes.
                size += 1 + CodedOutputStream.ComputeInt32Size(Status);
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        // Tag 8 is the only field read. Any other tag falls to SkipLastField.
                        Status = input.ReadInt32();
                        break;
                    default:
                        input.SkipLastField();
                        break;
                }
            }
        }
    }
}
