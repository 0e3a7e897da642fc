/*
 * Looks up value files and tables through IntPtr handles, releases them one at a time or all
 * together, and wraps a handle as an IValueTable.
 */
using System;

interface IIntPtrValueFileService
{
    IntPtr TryFile(string name);
    void ForgetFile(IntPtr p);
    void AbandonAllHandles();
    IntPtr TryTable(IntPtr vf, string name);
    IntPtr TryTableByIndex(IntPtr vf, int idx);
    IntPtr TryTrackInfoTable(string name);
    IValueTable GetVT(IntPtr p);
}
