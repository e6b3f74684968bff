namespace Ralvevex.Netcore.Utils
{
    /// <summary>
    /// Travels as one byte: header byte 10 of a message and the last byte of a nested command's
    /// header.
    /// </summary>
    public enum CommandType : byte
    {
        Value = 0,
        LoadLibrary = 1,
        InvokeStaticMethod = 2,
        GetStaticField = 3,
        SetStaticField = 4,
        CreateClassInstance = 5,
        GetType = 6,
        Reference = 7,
        Cast = 8,
        RuntimeInfo = 9,
        InvokeInstanceMethod = 10,
        GetInstanceField = 11,
        SetInstanceField = 12,
        DestructReference = 13,
        ArrayGetItem = 14,
        ArrayGetSize = 15,
        ArrayGetRank = 16,
        ArraySetItem = 17,
        Array = 18,
        InvokeGenericStaticMethod = 19,
        InvokeGenericMethod = 20,
        RetrieveArray = 21,
        Exception = 22
    }
}
