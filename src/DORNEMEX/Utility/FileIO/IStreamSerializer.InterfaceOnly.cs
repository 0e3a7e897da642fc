using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DORNEMEX.Utility.FileIO {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The async forms are coroutines for spreading the work over frames.
    /// </summary>
    public interface IStreamSerializer {
        IEnumerator SerializeAsync(Stream stream, object data);
        IEnumerator DeserializeAsync<T>(Stream stream);

        void Serialize(Stream stream, object data);
        T Deserialize<T>(Stream stream); 
    }
}
