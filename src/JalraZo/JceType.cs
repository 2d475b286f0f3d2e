/*
 * Numbered type codes from BYTE = 0 through UNKNOW = 15, plus JCE_MAX_STRING_LENGTH, a size value
 * listed among them.
 */
namespace JalraZo
{
    public enum JceType
    {
        BYTE = 0,
        SHORT = 1,
        INT = 2,
        LONG = 3,
        FLOAT = 4,
        DOUBLE = 5,
        STRING1 = 6,
        STRING4 = 7,
        MAP = 8,
        LIST = 9,
        STRUCT_BEGIN = 10,
        STRUCT_END = 11,
        ZERO_TAG = 12,
        SIMPLE_LIST = 13,
        JCE_MAX_STRING_LENGTH = 104857600,
        STRUCT = 14,
        UNKNOW = 15
    }
}
