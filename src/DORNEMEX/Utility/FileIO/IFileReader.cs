/*
 * Reader contract: open a file, read raw bytes or deserialize through a serializer, then close it.
 */
using UnityEngine;

namespace DORNEMEX.Utility.FileIO {
    using UnityEngine;

    public interface IFileReader {
        void Open(string filename);        
        void Close();
        TObject Deserialize<TObject>(IStreamSerializer ser);
        byte[] GetBytes();
    }
}
