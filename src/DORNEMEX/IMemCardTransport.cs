/*
 * Save-data transport in which init, save, flush and load each return an IEnumerator to run as a
 * coroutine.
 */
using System.Collections;
using DORNEMEX;

namespace DORNEMEX
{
    public interface IMemCardTransport
    {
        IEnumerator Init();
        IEnumerator Save(string save_id, string data);
        IEnumerator FlushSave();
        IEnumerator Load(string save_id);
    }
}
