/// <summary>
/// Generic serializer contract that writes T to a file path or a byte array, and reads T back from
/// either one.
/// </summary>
public interface ISerialize
{
    void SerializeToFile<T>(string path, T data);

    void SerializeToMemory<T>(out byte[] datas, T data);

    T DeserializeFromFile<T>(string path);

    T DeserializeFromMemory<T>(byte[] datas);
}
