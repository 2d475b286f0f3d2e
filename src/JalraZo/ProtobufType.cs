/*
 * Wire type codes 0 to 6, listed in declared order.
 */
namespace JalraZo
{
    public enum ProtobufType
    {
        Varint = 0,
        Fixed64 = 1,
        String = 2,
        StartGroup = 3,
        EndGroup = 4,
        Fixed32 = 5,
        Bytes = 6
    }
}
