/*
 * Keeps registered savable objects in three blobs, and splits each blob into one list per
 * game-year dependence. Saving asks every savable for its data and writes one file per blob and
 * dependence. Each file holds a header with version, name, per-year serials and a Crc32 checksum,
 * followed by one chunk per savable, and is passed to the platform transport. Loading reads the
 * same files in the same order, checks each header, and hands each chunk to the matching savable's
 * load callback; a rejected file resets all save data and stops the load. m_cached_serials and
 * m_load_ticks carry state from the first file loaded (blob 0, agnostic) to the later files and
 * into the next save.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.FileIO;

#pragma warning disable CS1717 // Assignment made to same variable; did you mean to assign something else?

namespace DORNEMEX.Utility.MemCard {
public class MemCardSystem : Types.Singleton<MemCardSystem> {

    /// <summary>
    /// Written into every header. On load, a header whose version differs from this value is
    /// INVALID, which resets all save data.
    /// </summary>
    private const int MEMCARD_SYS_VERSION = 22;

    /**
     * The updating of the patch version of this memcard system is subject to backwards compatibility.
     */
    private const int MEMCARD_SYS_PATCH_VERSION = 3;

    /// <summary>
    /// blob_idx values index m_blobs directly, so they must lie in 0..NUM_BLOBS-1. Save and load
    /// walk the blobs in ascending order, with one file per dependence value in each blob.
    /// </summary>
    private const int NUM_BLOBS = 3;

    /// <summary>
    /// The body is empty, and calls are compiled in only when the VERBOSE symbol is defined;
    /// otherwise each call, including its argument expressions, is dropped.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute("VERBOSE")]
    void verbose_log( string fmt, params object[] obj )
    {
    }

    // event listeners:
    public event System.Action e_OnLoad;
    /// <summary>
    /// e_OnPreSave fires before the transport is initialised. e_OnSave and then e_OnPostSave fire
    /// after FlushSave, while m_is_saving is still true. e_OnLoad fires at the end of every
    /// load_impl run, including a run aborted by a bad file.
    /// </summary>
    public event System.Action e_OnSave;
    public event System.Action e_OnPreSave;
    public event System.Action e_OnPostSave;

    // function delegates
    private delegate bool load_fn( object o );
    /// <summary>
    /// Shapes of the per-dependence callbacks chosen by get_reset_fn, get_save_fn and get_load_fn.
    /// A load_fn returning false rejects its data, which fails the whole file.
    /// </summary>
    private delegate void reset_fn();
    private delegate object save_fn();

    
    /// <summary>
    /// Holds what one file contains: objs[0] is the MemCardSystemHeader, and each later entry is
    /// one savable's MemCardDataHeader, in chunk-list order.
    /// </summary>
    [System.Serializable]
    class MemCardSaveBlob
    {
        public List<object> objs = new List<object>();
    }

    // message only class to manage a chunk header:
    [System.Serializable]
    protected class MemCardSystemHeader
    {
        /// <summary>
        /// Takes version, patch version and the save_id-based name from the current constants.
        /// serial gets two slots, which save_impl fills and the loader indexes by year.
        /// </summary>
        public MemCardSystemHeader(string save_id) {
            this.version = MemCardSystemHeader.GetCurVersion();
            this.patch_version = MemCardSystemHeader.GetCurPatchVersion();
            this.name = MemCardSystemHeader.GetCurName(save_id);
            this.serial = new long[2];
        }

        // maintain version compatibility, no matter how much you tinker
        public int version { get; set; }
        public int patch_version { get; set; }
        public string name { get; set; }
        public long[] serial { get; set; }

        /// <summary>
        /// Holds the checksum of the whole blob, serialized while this field is 0. Both save and
        /// load zero the field before computing, so the stored value is never part of its own
        /// input.
        /// </summary>
        public uint checksum { get; set; }

        /// <summary>
        /// E.g. save_id "1_ag" gives "MemCardSystemHeader1_ag". The load compares this name with
        /// the stored one, so a file stored under a different id fails as INVALID.
        /// </summary>
        public static string GetCurName(string save_id) { return string.Format("MemCardSystemHeader{0}",save_id); }
        public static int GetCurVersion() { return MemCardSystem.MEMCARD_SYS_VERSION; }
        public static int GetCurPatchVersion() { return MemCardSystem.MEMCARD_SYS_PATCH_VERSION; }
    }

    /// <summary>
    /// One chunk entry: name and version are matched against the registered node on load, and data
    /// carries whatever the savable's save callback returned.
    /// </summary>
    [System.Serializable]
    protected class MemCardDataHeader
    {
        public int version { get; set; }
        public string name { get; set; }
        public System.Object data { get; set; }

        override public string ToString()
        {
            return "MemCardSavableNode (" + name + " v" + version + ")";
        }
    }

    /// <summary>
    /// The same node, and the same hdr object, sits in the list of every dependence value for its
    /// blob. save_impl writes that hdr's data field for each file and clears it after the write.
    /// </summary>
    private class MemCardSavableNode
    {
        public IMemCardSavable savable { get; set; }
        public MemCardDataHeader hdr = new MemCardDataHeader();
    }

    // Dependence on game year is a property of a save data, independent of the save
    // data type.
    // Changing the value of either game year dependence or save data type requires
    // game-wide testing.

    private class MemCardYearDependentBlock
    {
        /// <summary>
        /// Registration order here is also the order of the chunks written to the file.
        /// </summary>
        public List<MemCardSavableNode> chunk_list = new List<MemCardSavableNode>();
    }

    private class MemCardBlob
    {
        public MemCardBlob() {
            // One list per GameYearDependence value, indexed by the enum's integer value.
            dep_sets = new MemCardYearDependentBlock[(int)GameYearDependence.COUNT];
            for (int i = 0; i < dep_sets.Length; ++i) {
                dep_sets[i] = new MemCardYearDependentBlock();
            }
        }

        public MemCardYearDependentBlock[] dep_sets;
    }

    /// <summary>
    /// Result of check_memcard_hdr. INVALID fails the load, and so does PATCH_VER_MISMATCH once its
    /// UI has run. WRONG_SERIAL skips only that file, and VALID goes on to chunk loading.
    /// </summary>
    private enum HeaderStatusType {
        VALID,
        INVALID,
        PATCH_VER_MISMATCH,
        WRONG_SERIAL,
    }

    /// <summary>
    /// Per-year DateTime tick stamps. They are seeded from the initial file on load, the current
    /// year's slot is updated on each save, and all of them are copied into every header written,
    /// so the serials of other years carry over.
    /// </summary>
    private long[] m_cached_serials = new long[2];

    private IStreamSerializer m_serializer = new JsonStreamSerializer();

    private MemCardBlob[] m_blobs = new MemCardBlob[NUM_BLOBS];

    private bool m_is_saving = false;
    /// <summary>
    /// The current year's serial taken from the initial file; each later file must hold the same
    /// value or it is skipped. Set to -1 at the start of each load.
    /// </summary>
    private long m_load_ticks;

    public MemCardSystem() {
        for (int i = 0; i < m_blobs.Length; ++i) {
            m_blobs[i] = new MemCardBlob();
        }
    }

#pragma warning disable CS0414

    static bool enable_memcard() {
        return true;
    }

    static bool enable_load() {
        return enable_memcard();
    }

    /// <summary>
    /// Loading stays enabled in headless multiplayer test builds, while saving is turned off there.
    /// </summary>
    static bool enable_save() {
        if (!enable_memcard()) {
            return false;
        }
        if (PlatformProxy.platformFeatures.GetCommandLineParams().IsHeadlessMultiplayerTestBuild()) {
            return false;
        }
        return true;
    }

    static void do_event(System.Action _e) {
        System.Action _e_copy = _e;
        if (_e_copy != null) {
            _e_copy();
        }
    }

    /// <summary>
    /// Picks the savable's method for the given dependence. Any value other than AGNOSTIC or
    /// DEPENDENT gives null, and get_save_fn and get_load_fn below follow the same pattern.
    /// </summary>
    static reset_fn get_reset_fn(IMemCardSavable sav, GameYearDependence dep) {
        switch (dep) {
        case GameYearDependence.AGNOSTIC:
            return sav.ResetSaveDataGameYearAgnostic;
        case GameYearDependence.DEPENDENT:
            return sav.ResetSaveDataGameYearDependent;
        }
        return null;
    }

    static save_fn get_save_fn(IMemCardSavable sav, GameYearDependence dep) {
        switch (dep) {
        case GameYearDependence.AGNOSTIC:
            return sav.GetSaveDataGameYearAgnostic;
        case GameYearDependence.DEPENDENT:
            return sav.GetSaveDataGameYearDependent;
        }
        return null;
    }

    static load_fn get_load_fn(IMemCardSavable sav, GameYearDependence dep) {
        switch (dep) {
        case GameYearDependence.AGNOSTIC:
            return sav.NotifyLoadGameYearAgnostic;
        case GameYearDependence.DEPENDENT:
            return sav.NotifyLoadGameYearDependent;
        }
        return null;
    }

    /// <summary>
    /// The current game year as an int. It is used in save ids and as the index into the serial
    /// arrays.
    /// </summary>
    int get_year_idx() {
        GameYearManager.GameYear year = GameYearManager.Instance.GetCurrentYear();
        return (int)year;
    }

    /// <summary>
    /// E.g. blob 2 with AGNOSTIC gives "2_ag", and blob 2 with DEPENDENT in year 1 gives "2_y1", so
    /// each year's dependent data sits in its own file.
    /// </summary>
    string get_save_id(int blob_idx, GameYearDependence dep) {
        return string.Format(
            "{0}{1}",
            blob_idx,
            (dep == GameYearDependence.AGNOSTIC) ? "_ag" : string.Format("_y{0}",get_year_idx())
        );
    }

    /**
     * @brief Gets the list of savables associated with a blob index and a dependence flag.
     */
    List<MemCardSavableNode> get_blob_chunk_list(int blob_idx, GameYearDependence dep) {
        // blob_idx is not range-checked here; a value outside 0..NUM_BLOBS-1 throws
        // IndexOutOfRangeException.
        MemCardBlob b = m_blobs[blob_idx];
        MemCardYearDependentBlock set = b.dep_sets[(int)dep];
        return set.chunk_list;
    }

    // coroutine
    IEnumerator serialize_blob_to_string_async(MemCardSaveBlob blob) {
        // The serializer's own step is yielded first, so a ProductiveCoroutine<string> wrapping
        // this method waits through it. The text is yielded last, and that string is the value the
        // wrapper captures.
        using (MemoryStream mem = new MemoryStream()) {

            yield return m_serializer.SerializeAsync(mem, blob);
            // Rewinds the stream, because writing leaves the position at the end, where ReadToEnd
            // would return an empty string.
            mem.Position = 0;

            StreamReader stream_reader = new StreamReader (mem, Encoding.UTF8);
            yield return stream_reader.ReadToEnd ();
        }
    }

    /// <summary>
    /// Does the same job in one call, without yielding.
    /// </summary>
    string serialize_blob_to_string(MemCardSaveBlob blob) {
        using (MemoryStream mem = new MemoryStream()) {
            m_serializer.Serialize(mem, blob);
            mem.Position = 0;
            StreamReader stream_reader = new StreamReader (mem, Encoding.UTF8);
            return stream_reader.ReadToEnd ();
        }
    }

    // coroutine
    IEnumerator deserialize_string_to_blob_async(string data) {

        // With null input nothing is yielded, so the wrapping ProductiveCoroutine gets no value
        // and load_impl treats the file as broken.
        if (data == null) {
            yield break;
        }

        using (MemoryStream mem = new MemoryStream()) {
            StreamWriter stream_writer = new StreamWriter (mem, Encoding.UTF8);
            stream_writer.Write (data);
            // Flush moves the buffered text into mem before the rewind. The writer is not
            // disposed, since disposing a StreamWriter also closes its stream.
            stream_writer.Flush ();
            mem.Position = 0;

            var deser_pc = new ProductiveCoroutine<MemCardSaveBlob>(
                m_serializer.DeserializeAsync<MemCardSaveBlob>(mem)
            );
            // The deserializer's steps run through the wrapper first. A blob is yielded only when
            // a MemCardSaveBlob instance was produced; a null result yields nothing.
            yield return deser_pc;
            if (deser_pc.HasValue ()) {
                yield return deser_pc.Value ();
            }
        }
    }

    MemCardSaveBlob deserialize_string_to_blob(string data) {

        if(data == null)
        {
            return null;
        }

        using (MemoryStream mem = new MemoryStream()) {

            StreamWriter stream_writer = new StreamWriter (mem, Encoding.UTF8);
            stream_writer.Write (data);
            stream_writer.Flush ();
            mem.Position = 0;

            return m_serializer.Deserialize<MemCardSaveBlob>(mem);
        }
    }

    /// <summary>
    /// Serializes the blob and then yields the Crc32 checksum of its UTF-8 bytes as a uint. The
    /// inner ProductiveCoroutine&lt;string&gt; is not a uint, so it passes through an outer
    /// ProductiveCoroutine&lt;uint&gt;.
    /// </summary>
    IEnumerator calculate_checksum_for_blob_async(MemCardSaveBlob blob) {
        var pc = new ProductiveCoroutine<string>(
            serialize_blob_to_string_async(blob)
        );
        yield return pc;

        var ser = pc.Value ();

        Crc32 crc = new Crc32();

        yield return crc.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(ser));
    }

    uint calculate_checksum_for_blob(MemCardSaveBlob blob) {

        string ser = serialize_blob_to_string (blob);

        Crc32 crc = new Crc32();

        return crc.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(ser));
    }

    /// <summary>
    /// Runs the mismatch UI until it returns. Only BACK sets SAVE_VERSION_MISMATCH, which makes
    /// later Save and Load calls return at once. With either answer, load_impl then treats the file
    /// as invalid.
    /// </summary>
    IEnumerator handle_patch_version_mismatch() {

        DORNEMEXCoroutine<MemCardUIUtil.SaveMismatchUIReturnType> e = DORNEMEXCoroutine<MemCardUIUtil.SaveMismatchUIReturnType>.Start(
            "handle_patch_version_mismatch",
            MemCardUIUtil.DoSaveMismatchUI()
        );

        yield return e.theCoroutine;

        if (e.returnValue == MemCardUIUtil.SaveMismatchUIReturnType.BACK) {
            ApplicationState.SetErrorState(ApplicationState.ErrorState.SAVE_VERSION_MISMATCH);
        } 
    }

    /// <summary>
    /// Calls the reset callback of each savable for one dependence, in registration order.
    /// </summary>
    void reset_save_data(int blob_idx, GameYearDependence dep) {
        List<MemCardSavableNode> chunk_list = get_blob_chunk_list(blob_idx, dep);

        for (int i = 0; i < chunk_list.Count; ++i) {
            reset_fn f = get_reset_fn(chunk_list[i].savable,dep);
            f();
        }
    }

    /// <summary>
    /// Used when any file is rejected, so no partly loaded data is left behind.
    /// </summary>
    void reset_all_save_data() {
        for (int i = 0; i < NUM_BLOBS; ++i) {
            for (GameYearDependence gydep = GameYearDependence.AGNOSTIC; gydep < GameYearDependence.COUNT; ++gydep) {
                reset_save_data(i, gydep);
            }
        }
    }

    /// <summary>
    /// Yields only the first status it reaches. A ProductiveCoroutine&lt;HeaderStatusType&gt;
    /// wrapper stops at that value, so the later checks never run. The checks come in this order:
    /// serial, checksum, name, version, patch version.
    /// </summary>
    IEnumerator check_memcard_hdr(MemCardSystemHeader hdr, MemCardSaveBlob blob, bool is_initial_blob, string save_id) {

        int year_idx = get_year_idx();

        // The initial file seeds the cached serials and m_load_ticks rather than being compared,
        // so it never fails the serial test.
        if (is_initial_blob) {
            for (int i = 0; i < m_cached_serials.Length; ++i) {
                // Copies only as many serials as both arrays hold.
                if (i < hdr.serial.Length) {
                    m_cached_serials[i] = hdr.serial[i];
                }
            }
            m_load_ticks = hdr.serial[year_idx];
        } else if (hdr.serial[year_idx] != m_load_ticks) {
            yield return HeaderStatusType.WRONG_SERIAL;
        }

        uint stored_chk = hdr.checksum;
        // hdr is the same object as blob.objs[0], so zeroing it here reproduces the text that was
        // checksummed on save.
        hdr.checksum = 0;

        uint calculated_checksum = 0;

        // checksum step
        var checksum_pc = new ProductiveCoroutine<uint>(
            calculate_checksum_for_blob_async(blob)
        );

        yield return checksum_pc;

        // If no checksum comes back, the value stays 0 and is compared as such.
        if (checksum_pc.HasValue ()) {
            calculated_checksum = checksum_pc.Value ();
        }

        if(stored_chk != calculated_checksum)
        {
            yield return HeaderStatusType.INVALID;
        }

        string expected_name = MemCardSystemHeader.GetCurName(save_id);
        if(hdr.name != expected_name)
        {
            yield return HeaderStatusType.INVALID;
        }

        int expected_version = MemCardSystemHeader.GetCurVersion();
        if(hdr.version != expected_version)
        {
            yield return HeaderStatusType.INVALID;
        }

         int expected_patch = MemCardSystemHeader.GetCurPatchVersion();
        // Only a newer patch version is rejected; an equal or older one passes.
        if(hdr.patch_version > expected_patch)
        {
            yield return HeaderStatusType.PATCH_VER_MISMATCH;
        }

        yield return HeaderStatusType.VALID;
    }

    // goal: if the loaded block passes the checking, then set the loaded values to
    // match the registered savables
    bool validate_and_load_new_list(int blob_idx, GameYearDependence dep, object[] loaded_list) {
        // loaded_list[0] is the system header, so loaded_list.Length - 1 is the number of chunks
        // on file. Comparing that count with the registered count picks the branch; e.g. a file
        // [header, A, B, C] against registered [A, B] gives 3 > 2, so the first branch walks the
        // file entries. Entries are matched by name, and the first match wins. A matched pair with
        // different versions, or a load callback returning false, fails the whole file, and
        // load_impl then resets all save data.
        bool found;

        List<MemCardSavableNode> chunk_list = get_blob_chunk_list(blob_idx, dep);

        // check to see if the loaded list is a superset of our current list:
        if (loaded_list.Length - 1 > chunk_list.Count) {
            verbose_log("laoded blob is larger than expected by {0}",loaded_list.Length-1-chunk_list.Count);

            found = false;

            // we should only load from list1 into list2 if the chunks match
            for (int i = 1; i < loaded_list.Length; ++i) {
                var o = loaded_list[i];
                MemCardDataHeader loaded_header = (MemCardDataHeader)o;
                for (int j = 0; j < chunk_list.Count; ++j) {
                    MemCardDataHeader registered_header = chunk_list[j].hdr;
                    if(loaded_header.name == registered_header.name) {
                        if (loaded_header.version != registered_header.version || get_load_fn(chunk_list[j].savable,dep)(loaded_header.data) == false) {
                            return false;
                        }
                        found = true;
                        break;
                    }
                }

                if (found == false) {
                    return false;
                } else {
                    verbose_log(" {0} was loaded", loaded_header);
                }
            }
        }

        // check to see if our current list is a superset of the new list:
        else if (chunk_list.Count > loaded_list.Length - 1) {
            verbose_log("our current blob is larger than expected by {0}",chunk_list.Count-(loaded_list.Length-1));

            found = false;

            for (int i = 0; i < chunk_list.Count; ++i) {
                MemCardDataHeader registered_header = chunk_list[i].hdr;
                for (int j = 1; j < loaded_list.Length; ++j) {
                    var o = loaded_list[j];
                    MemCardDataHeader loaded_header = (MemCardDataHeader)o;
                    if(loaded_header.name == registered_header.name) {
                        if (loaded_header.version != registered_header.version || get_load_fn(chunk_list[i].savable,dep)(loaded_header.data) == false) {
                            return false;
                        }
                        found = true;
                        break;
                    }
                }

                if (found == false) {
                    return false;
                } else {
                    verbose_log(" {0} was registered",registered_header);
                }
            }
        }
        
        // blob size parity with current chunk list:
        else {
            // found is reset for each registered chunk, so every registered chunk must find an
            // entry on file with its name.
            for (int i = 0; i < chunk_list.Count; ++i) {
                var node = chunk_list[i];
                found = false;
                for (int j = 1; j < loaded_list.Length && found == false; ++j) {
                    var o = loaded_list[j];
                    MemCardDataHeader loaded_header = (MemCardDataHeader)o;
                    if(node.hdr.name == loaded_header.name) {
                        if (node.hdr.version == loaded_header.version) {
                            load_fn loader = get_load_fn(node.savable,dep);
                            if(loader(loaded_header.data) == false) {
                                // loader subclass failed
                                return false;
                            }
                            found = true;
                            verbose_log("  load {0} OK",loaded_header);
                        } else {
                            // Only this branch logs a version mismatch; the other branches return
                            // false without a message.
                            DORNEMEX.Debug.Log.LogWarningFormat("MemCardSystem: version mismatch on {0}: {1} != {2}. Load failed!",loaded_header.name,loaded_header.version,node.hdr.version);
                            return false;
                        }
                    }
                }
                if ( !found ) {
                    return false;
                }
            }
            
            verbose_log("same blob size: good");
        }

        return true;
    }

    #region Protected members

    // Call this manually, there's probably some gameobject games we can play, but don't care.
    protected virtual void register_savable_impl(string name, int version, int blob_idx, IMemCardSavable savable) {
        // The same node is added to the list of every dependence value for blob_idx, so the
        // savable supplies one chunk to each file of that blob. Afterwards the savable is reset
        // for both dependences, so one registered after a load holds defaults until the next load.
        // Names are not checked for duplicates.
        MemCardSavableNode node = new MemCardSavableNode();
        node.savable = savable;
        node.hdr.name = name;
        node.hdr.version = version;
        node.hdr.data = null;

        GameYearDependence dep;

        for (dep = GameYearDependence.AGNOSTIC; dep != GameYearDependence.COUNT; ++dep) {
            List<MemCardSavableNode> dc_list = get_blob_chunk_list(blob_idx,dep);

            dc_list.Add(node);
        }

        if (savable != null) {
            savable.ResetSaveDataGameYearAgnostic();
            savable.ResetSaveDataGameYearDependent();
        }
    }

    /// <summary>
    /// Waits while an earlier save is running, so overlapping Save calls run one after another. For
    /// each blob and dependence it builds a header and collects each savable's data, computes the
    /// checksum, serializes, and writes the file. FlushSave comes only after every file has been
    /// written.
    /// </summary>
    protected virtual IEnumerator save_impl() {
        while (m_is_saving) {
            yield return null;
        }
        m_is_saving = true;
        // One timestamp per save run. It becomes the current year's serial in every file written
        // now, and load needs all files to match the initial one.
        long ticks = System.DateTime.Now.Ticks;

        do_event(e_OnPreSave);

        yield return PlatformProxy.platformUserFeatures.GetMemCardTransport().Init();

        int year_idx = get_year_idx();

        for (int blob_idx = 0; blob_idx < NUM_BLOBS; ++blob_idx) {
            for (GameYearDependence gydep = GameYearDependence.AGNOSTIC; gydep < GameYearDependence.COUNT; ++gydep) {

                var chunk_list = get_blob_chunk_list(blob_idx,gydep);
                string save_id = get_save_id(blob_idx, gydep);

                MemCardSaveBlob blob = new MemCardSaveBlob();

                MemCardSystemHeader hdr = new MemCardSystemHeader(save_id);

                // E.g. with year_idx 1 and ticks T, serial becomes [cached[0], T] and cached[1]
                // becomes T.
                for (int i = 0; i < hdr.serial.Length; ++i) {
                    if (i < m_cached_serials.Length) {
                        if (i == year_idx) {
                            hdr.serial[i] = ticks;
                            m_cached_serials[i] = ticks;
                        } else {
                            hdr.serial[i] = m_cached_serials[i];
                        }
                    }
                }
                blob.objs.Add(hdr);

                // for-it savables -> chunks
                {
                    var the_hdr = hdr;
                    foreach (var node in chunk_list) {
                        save_fn s = get_save_fn(node.savable,gydep);
                        // data is set just for this file and cleared after the write below.
                        node.hdr.data = s();
                        blob.objs.Add(node.hdr);
                    }

                    // The checksum is computed with the field at 0, matching check_memcard_hdr.
                    // The blob is then serialized again with the checksum set, for writing.
                    the_hdr.checksum = 0;
                    {
                        // checksum
                        var chksum_pc = new ProductiveCoroutine<uint>(
                            calculate_checksum_for_blob_async(blob)
                        );
                        yield return chksum_pc;

                        uint checksum = chksum_pc.Value ();

                        the_hdr.checksum = checksum;
                    }
                }

                ProductiveCoroutine<string> pc = new ProductiveCoroutine<string>(
                    serialize_blob_to_string_async(blob)
                );

                yield return pc;
                string blob_str = pc.Value ();

                yield return PlatformProxy.platformUserFeatures.GetMemCardTransport().Save(save_id, blob_str);

                // big mem save: leave things as they were:
                foreach (var node in chunk_list) {
                    node.hdr.data = null;
                }
            }
        }

        yield return PlatformProxy.platformUserFeatures.GetMemCardTransport().FlushSave();

        do_event(e_OnSave);
        do_event(e_OnPostSave);
        m_is_saving = false;
    }

    /// <summary>
    /// Only in internal QA builds: writes the raw loaded text to savedata&lt;save_id&gt;.dat in the
    /// ExportedSavegames temporary folder, e.g. "savedata0_ag.dat", replacing any earlier copy.
    /// Errors while writing the bytes are caught and ignored.
    /// </summary>
    void maybe_export_savegame(string save_id, string data) {
        if (!Policy.IsInternalQABuild()) {
            return;
        }

        IPlatformTemporaryStorage pts = PlatformProxy.platformFeatures.GetTemporaryStorage();
        if (pts == null) {
            return;
        }

        string subdir = pts.GetSubdir("ExportedSavegames");
        if (subdir == null) {
            // could not create subdir, or it's read-only
            return;
        }

        string fpath = Path.Combine(subdir, string.Format("savedata{0}.dat", save_id));
        using (FileStream fs = new FileStream(fpath, FileMode.Create)) {
            try {
                byte[] data_bytes = System.Text.Encoding.UTF8.GetBytes(data);
                fs.Write(data_bytes, 0, data_bytes.Length);
            } catch (System.Exception) {
                // ignore
            }
        }
    }

    /// <summary>
    /// Visits the files in the same order save_impl writes them. Each file is loaded, deserialized,
    /// its header checked, and its chunks handed to the savables. The first rejected file resets
    /// all save data and ends the load.
    /// </summary>
    protected virtual IEnumerator load_impl() {
        m_load_ticks = -1;

        int blob_cnt = 0;

        bool abort_load = false;

        // abort_load stops the outer loop; the break below only leaves the inner loop over
        // dependences.
        for (int blob_idx = 0; blob_idx < NUM_BLOBS && !abort_load; ++blob_idx) {

            for (GameYearDependence gydep = GameYearDependence.AGNOSTIC; gydep < GameYearDependence.COUNT; ++gydep) {

                string save_id = get_save_id(blob_idx, gydep);

                bool is_valid_file = true;
                bool skip_this_file = false;

                // Resetting first means a savable whose file is missing or skipped keeps its
                // defaults.
                reset_save_data(blob_idx, gydep);

                IMemCardTransport mct = PlatformProxy.platformUserFeatures.GetMemCardTransport();

                verbose_log("reading memcard save{0}", save_id);

                var load_cort = DORNEMEXCoroutine<string>.Start("MemCardSystem.load_impl",mct.Load(save_id));

                yield return load_cort.theCoroutine;

                string str_data = null;

                // A transport that returns no string counts as a failed read: the file is skipped
                // and the load goes on. If the initial file is missing, m_load_ticks stays -1, so
                // each later file whose serial for this year is not -1 gets WRONG_SERIAL and is
                // skipped.
                if(load_cort.hasReturnValue) {
                    str_data = load_cort.returnValue;
                } else {
                    verbose_log("read failed");
                    continue;
                }

                maybe_export_savegame(save_id, str_data);

                MemCardSaveBlob blob = null;

                {
                    var deserialize_pc = new ProductiveCoroutine<MemCardSaveBlob>(
                        deserialize_string_to_blob_async(str_data)
                    );
                    yield return deserialize_pc;
                    if (deserialize_pc.HasValue ()) {
                        blob = deserialize_pc.Value ();
                    }
                }

                object[] loaded_list = null;

                if(blob != null) {
                    loaded_list = blob.objs.ToArray();
                }

                if(loaded_list == null) {

                    is_valid_file = false;
                    verbose_log("loaded_list broken");
                } 

                if(is_valid_file) {

                    // A first entry that is not a system header makes the file invalid.
                    if(loaded_list[0] is MemCardSystemHeader)
                    {
                        MemCardSystemHeader hdr = (MemCardSystemHeader)loaded_list[0];

                        // Blob 0 with AGNOSTIC is the first file visited, and it is the one that
                        // seeds the serials.
                        bool is_initial_blob = (blob_idx == 0 && gydep == GameYearDependence.AGNOSTIC);

                        // Stays INVALID if the check yields no status.
                        HeaderStatusType hdr_status = HeaderStatusType.INVALID;
                        {
                            var check_memcard_hdr_pc = new ProductiveCoroutine<HeaderStatusType>(
                                check_memcard_hdr(hdr,blob,is_initial_blob,save_id)
                            );

                            yield return check_memcard_hdr_pc;

                            if (check_memcard_hdr_pc.HasValue ()) {
                                hdr_status = check_memcard_hdr_pc.Value ();
                            }
                        }

                        switch (hdr_status) {

                        case HeaderStatusType.VALID:
                            break;

                        case HeaderStatusType.INVALID:
                            is_valid_file = false;
                            break;

                        case HeaderStatusType.PATCH_VER_MISMATCH:
                            // Waits for the mismatch UI. Whatever the player picks, the file is
                            // then invalid, so all data is reset and the load stops.
                            yield return handle_patch_version_mismatch();
                            is_valid_file = false;
                            break;

                        case HeaderStatusType.WRONG_SERIAL:
                            // Skips only this file, leaving its data at the defaults set above;
                            // the load continues.
                            skip_this_file = true;
                            break;
                        }
                    }
                    else
                    {
                        is_valid_file = false;
                    }
                }

                if (skip_this_file) {
                    continue;
                }

                if(is_valid_file) {
                    is_valid_file = validate_and_load_new_list(blob_idx, gydep, loaded_list);
                }

                if(!is_valid_file)
                {
                    reset_all_save_data();
                    abort_load = true;
                    // we broke before our full game load; reset any memory card data that we have
                    break;
                }
            }

            blob_cnt++;
        }

        do_event(e_OnLoad);
    }
    #endregion

    // Don't allow memcard calls when in some error states
    static bool error_state_disallows_memcard_sys() {
        // NO_USER and SAVE_VERSION_MISMATCH block both Save and Load. The second one is set when
        // the player backs out of the mismatch UI.
        switch (ApplicationState.GetErrorState()) {
        case ApplicationState.ErrorState.NO_USER:
        case ApplicationState.ErrorState.SAVE_VERSION_MISMATCH:
            return true;
        }
        return false;
    }

    #region Static members

    /// <summary>
    /// Only registered savables get data restored by Load, and blob_idx picks the files that hold
    /// this savable.
    /// </summary>
    public static void RegisterSavable(string name, int version, int blob_idx, IMemCardSavable savable) {

        Instance.register_savable_impl(name,version,blob_idx,savable);

    }

    /// <summary>
    /// Returns at once when saving is disabled or an error state blocks it. Otherwise it starts
    /// save_impl as its own coroutine and waits on that handle.
    /// </summary>
    public static IEnumerator Save() {

        if (!enable_save()) {
            yield break;
        }

        if (error_state_disallows_memcard_sys()) {
            yield break;
        }

        yield return DORNEMEXCoroutine.StartCoroutine(Instance.save_impl());
    }

    /// <summary>
    /// Follows the same gating as Save, then runs load_impl and waits for it.
    /// </summary>
    public static IEnumerator Load() {

        if (!enable_load()) {
            yield break;
        }

        if (error_state_disallows_memcard_sys()) {
            yield break;
        }

        yield return DORNEMEXCoroutine.StartCoroutine(Instance.load_impl());
    }

    public static void ResetSaveData() {
        Instance.reset_all_save_data();
    }

    /// <summary>
    /// Stays true from the moment a save run starts, after waiting for any earlier run, until its
    /// end events have fired.
    /// </summary>
    public static bool IsSaving() {
        return Instance.m_is_saving;
    }

    #endregion

}

}
