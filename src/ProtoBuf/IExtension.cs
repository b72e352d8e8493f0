/*
 * Extension data accessed through paired Begin/End stream calls for appending and querying, plus a
 * length query.
 */
using System.IO;

namespace ProtoBuf
{
    public interface IExtension
    {
        Stream BeginAppend();

        void EndAppend(Stream stream, bool commit);

        Stream BeginQuery();

        void EndQuery(Stream stream);

        int GetLength();
    }
}
