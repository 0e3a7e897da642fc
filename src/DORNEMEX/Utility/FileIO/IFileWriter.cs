/*
 * Writer contract: create or append to a file, write strings, bytes or serialized objects, then
 * close it.
 */
using UnityEngine;

namespace DORNEMEX.Utility.FileIO {
    using UnityEngine;

    public interface IFileWriter {        
        void Append(string filename);
        void Create(string filename);
        void Close();

        void WriteString(string text);
        void WriteBytes(byte[] buf);

        void Serialize(object data, IStreamSerializer ser);               
    }
}
