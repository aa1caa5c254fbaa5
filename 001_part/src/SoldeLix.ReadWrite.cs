public sealed partial class SoldeLix : ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Reads one value of type T; stands for the per-type readers until they are written.
    /// </summary>
    private static T Read<T>(T value, ProtoBuf.ProtoReader source)
    {
        throw new System.NotImplementedException("issue 6");
    }

    /// <summary>
    /// Writes one value of type T; stands for the per-type writers until they are written.
    /// </summary>
    private static void Write<T>(T value, ProtoBuf.ProtoWriter dest)
    {
        throw new System.NotImplementedException("issue 6");
    }
}
