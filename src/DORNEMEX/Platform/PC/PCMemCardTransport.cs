/*
 * Stores save strings as one file per save id in a SaveData folder under the user directory. Each
 * file holds UTF-8 bytes XORed with a repeating key, and Load applies the same XOR to restore the
 * text. The methods are coroutines: Init and FlushSave finish immediately, Save writes
 * synchronously, and Load yields the string only if the file exists.
 */
using System.Collections;
using System.IO;
using System.Text;

using DORNEMEX.Utility;
using DORNEMEX.Utility.FileIO;

namespace DORNEMEX.Platform.PC
{
    
    public class PCMemCardTransport : IMemCardTransport
    {
        //dirty. Not for security. Just to make it harder for people to hand-edit files
        private const string XOR_KEY = "hLEs8z7p45nHRqnzh4Bbxbeiwib0iubH8pldqn9uj0FbrreF8juh04Ph1n0f243nOIhf"; 

        private static string get_dirname()
        {
            string dir = Globals.AppManager.GetApplicationUserDirectoryPath();
            return Path.Combine(dir, "SaveData");
        }

        /// <summary>
        /// For example, save id "1" gives "savedata1.dat".
        /// </summary>
        private static string get_filename(string save_id)
        {
            return string.Format("savedata{0}.dat", save_id);
        }
        
        private static string get_filepath(string save_id)
        {
            return Path.Combine(get_dirname(), get_filename(save_id));
        }

        IEnumerator IMemCardTransport.Init()
        {
            yield break;
        }

        /// <summary>
        /// Creates the folder on demand, then writes the whole file in one pass.
        /// </summary>
        IEnumerator IMemCardTransport.Save(string save_id, string data)
        {
            if (!Directory.Exists(get_dirname()))
            {
                Directory.CreateDirectory(get_dirname());
            }
            
            IFileWriter writer = new FileWriter();
            writer.Create(get_filepath(save_id));
            byte[] raw_data = Encoding.UTF8.GetBytes(data);
            for (int i = 0; i < raw_data.Length; ++i)
            {
                byte q = raw_data[i];
                // Byte i is XORed with key character i modulo the key length. Since XOR undoes
                // itself, the same loop in Load restores the original bytes.
                raw_data[i] = (byte)(q ^ XOR_KEY[i % XOR_KEY.Length]);
            }
            writer.WriteBytes(raw_data);
            writer.Close();
            yield break;
        }

        IEnumerator IMemCardTransport.FlushSave()
        {
            yield break;
        }

        /// <summary>
        /// If the file is missing, the coroutine ends without yielding, so the caller receives no
        /// value.
        /// </summary>
        IEnumerator IMemCardTransport.Load(string save_id)
        {
            string filepath = get_filepath(save_id);
            if (File.Exists(filepath))
            {
                IFileReader f = new FileReader();
                f.Open(filepath);
                byte[]      q = f.GetBytes();
                f.Close();

                for (int i = 0; i < q.Length; ++i)
                {
                    byte x = q[i];
                    q[i] = (byte)(x ^ XOR_KEY[i % XOR_KEY.Length]);
                }
                string data = Encoding.UTF8.GetString(q);

                yield return data;
            }
        }

        
    }

}
