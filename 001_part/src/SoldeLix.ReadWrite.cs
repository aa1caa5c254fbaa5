public sealed partial class SoldeLix : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// protobuf-net's model of the contracts the message classes carry ([ProtoContract], [ProtoMember],
    /// [ProtoInclude]). Read and Write hand each value to it, so sub-messages, lists, enums and sub-types
    /// come out on the wire as protobuf-net writes them.
    /// </summary>
    private static readonly ProtoBuf.Meta.RuntimeTypeModel contracts = ProtoBuf.Meta.RuntimeTypeModel.Create();

    /// <summary>
    /// Reads one T into value (a new one when value is null) and returns it. A message is read up to its
    /// end; an enum is the single number after the field header that the caller has already read.
    /// </summary>
    private static T Read<T>(T value, ProtoBuf.ProtoReader source)
    {
        System.IO.MemoryStream lStream = new System.IO.MemoryStream();
        using (ProtoBuf.ProtoWriter lWriter = new ProtoBuf.ProtoWriter(lStream, contracts, null))
        {
            if (typeof(T).IsEnum)
            {
                // Field 1, where protobuf-net puts an enum written on its own (see Write).
                CopyField(1, source, lWriter);
            }
            else
            {
                int lField;
                while ((lField = source.ReadFieldHeader()) > 0)
                {
                    CopyField(lField, source, lWriter);
                }
            }
            lWriter.Close();
        }
        lStream.Position = 0;
        return (T)contracts.Deserialize(lStream, value, WithInterfaces(typeof(T)));
    }

    /// <summary>
    /// Writes the fields of value, as its contract gives them; an enum as field 1.
    /// </summary>
    private static void Write<T>(T value, ProtoBuf.ProtoWriter dest)
    {
        System.IO.MemoryStream lStream = new System.IO.MemoryStream();
        WithInterfaces(value.GetType());
        contracts.Serialize(lStream, value);
        lStream.Position = 0;
        using (ProtoBuf.ProtoReader lReader = new ProtoBuf.ProtoReader(lStream, contracts, null))
        {
            int lField;
            while ((lField = lReader.ReadFieldHeader()) > 0)
            {
                CopyField(lField, lReader, dest);
            }
        }
    }

    /// <summary>
    /// Adds the contract interfaces of aType to contracts before aType. protobuf-net finds a base class by
    /// itself, but learns of an interface's sub-types ([ProtoInclude] on IEvent, IMessage, IPlayerSeat) only
    /// when the interface is added, which must come before its sub-types are used.
    /// </summary>
    private static System.Type WithInterfaces(System.Type aType)
    {
        foreach (System.Type lInterface in aType.GetInterfaces())
        {
            if (System.Attribute.IsDefined(lInterface, typeof(ProtoBuf.ProtoContractAttribute)))
            {
                contracts.Add(lInterface, true);
            }
        }
        return aType;
    }

    /// <summary>
    /// Copies the value the reader stands on, unchanged, as field aField of the writer.
    /// </summary>
    private static void CopyField(int aField, ProtoBuf.ProtoReader aReader, ProtoBuf.ProtoWriter aWriter)
    {
        ProtoBuf.WireType lWireType = aReader.WireType;
        ProtoBuf.ProtoWriter.WriteFieldHeader(aField, lWireType, aWriter);
        switch (lWireType)
        {
            case ProtoBuf.WireType.Variant:
            case ProtoBuf.WireType.Fixed64:
                ProtoBuf.ProtoWriter.WriteUInt64(aReader.ReadUInt64(), aWriter);
                break;
            case ProtoBuf.WireType.Fixed32:
                ProtoBuf.ProtoWriter.WriteUInt32(aReader.ReadUInt32(), aWriter);
                break;
            default:
                // Length-prefixed: a string, bytes, a sub-message or a packed list (the contracts use no groups).
                ProtoBuf.ProtoWriter.WriteBytes(ProtoBuf.ProtoReader.AppendBytes(null, aReader), aWriter);
                break;
        }
    }
}
