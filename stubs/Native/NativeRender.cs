// Stand-in for the import side of the native track renderer plug-in (stubs/Native/NativeRender.c):
// the calls a PC IPlatformRenderer makes for loading a track's render bundle and for the render
// event callback that cameras issue.
using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PC
{
	public static class NativeRender
	{
		const string LIB = "NativeRender";

		[DllImport(LIB)] public static extern IntPtr CreateLoader(string file_path);
		[DllImport(LIB)] public static extern bool CheckLoaderFinished(IntPtr loader);
		[DllImport(LIB)] public static extern IntPtr FinalizeLoader(IntPtr loader);
		[DllImport(LIB)] public static extern void UnloadResources(IntPtr resources);
		[DllImport(LIB)] public static extern long GetResourcesSize(IntPtr resources);
		[DllImport(LIB)] public static extern IntPtr GetRenderEventFunc();
		[DllImport(LIB)] public static extern long GetRenderEventCount();
	}
}
