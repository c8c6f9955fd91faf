/*
 * Wraps a native StreamingInstall library for a Unity plugin. StreamingInstallManager initializes
 * the native side once and registers three static thunks as its callbacks. Its query methods pass
 * straight through to the P/Invoke declarations in StreamingInstallPlugin. Native code reports
 * chunk installs, progress and completion through the thunks. Each thunk raises the matching C#
 * event and sends any exception a handler throws back to native code through
 * Log.LogCallbackException, so the exception is not thrown into the native caller. All state is
 * static and shared across the process, and Create must run before any event can fire.
 */
using System;
using System.Runtime.InteropServices;
using UnityPlugin;

namespace UnityPlugin
{
    class Log
    {
        /// <summary>
        /// The formatted exception text is marshaled to native code as a null-terminated UTF-16
        /// string.
        /// </summary>
        [DllImport("StreamingInstall")]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)]string message);
    }
}

namespace StreamingInstall
{
    /// <summary>
    /// StdCall fixes the convention native code uses to call back; the single uint carries a chunk
    /// id for chunk events and a progress value for progress events.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void InstallChangedCallback(uint value);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void InstallCompletedCallback();

    public static class StreamingInstallManager
    {
        /// <summary>
        /// gIsInitialized stops the thunks from being registered a second time, and
        /// gInitializationFlags remembers the flags of the first successful Create so later calls
        /// can be checked against them.
        /// </summary>
        private static bool gIsInitialized = false;

        public static event InstallChangedCallback OnChunkInstalled;
        public static event InstallChangedCallback OnProgressChanged;
        public static event InstallCompletedCallback OnInstallCompleted;

        private static int gInitializationFlags;

        /// <summary>
        /// Calling Create(0) twice initializes only once, while Create(0) followed by Create(1)
        /// throws; the flags and the initialized state are stored only after native initialization
        /// and all three registrations.
        /// </summary>
        public static void Create(int creationFlags = 0)
        {
            if (!gIsInitialized)
            {
                StreamingInstallPlugin.InitializePlugin(creationFlags);
                StreamingInstallPlugin.RegisterChunkChangedCallback(OnChunkChangedThunk);
                StreamingInstallPlugin.RegisterProgressChangedCallback(OnProgressChangedThunk);
                StreamingInstallPlugin.RegisterInstallCompletedCallback(OnInstallCompletedThunk);

                gInitializationFlags = creationFlags;
                gIsInitialized = true;
            }
            else if (gInitializationFlags != creationFlags)
            {
                throw new InvalidOperationException("Caller attempted to initialize a plugin a second time with different flags");
            }
        }

        /// <summary>
        /// Destroy unregisters the thunks and clears the initialized state, so a later Create with
        /// any flags runs InitializePlugin again; calling Destroy before Create does nothing.
        /// </summary>
        public static void Destroy()
        {
            if (gIsInitialized)
            {
                StreamingInstallPlugin.RemoveChunkChangedCallback(OnChunkChangedThunk);
                StreamingInstallPlugin.RemoveProgressChangedCallback(OnProgressChangedThunk);
                StreamingInstallPlugin.RemoveInstallCompletedCallback(OnInstallCompletedThunk);
                gIsInitialized = false;
            }
        }

        /// <summary>
        /// The array is marshaled as a pointer to its first element, and chunkCount is passed
        /// alongside it unchanged.
        /// </summary>
        public static bool AreChunksInstalled(int[] chunkIds, int chunkCount)
        {
            return StreamingInstallPlugin.AreChunksInstalled(chunkIds, chunkCount);
        }

        public static bool IsChunkInstalled(uint chunkId)
        {
            return StreamingInstallPlugin.IsChunkInstalled(chunkId);
        }

        public static bool UpdateInstallOrder(int[] chunkIds, int chunkCount)
        {
            return StreamingInstallPlugin.UpdateInstallOrder(chunkIds, chunkCount);
        }

        public static bool IsPackageFullyInstalled
        {
            get { return StreamingInstallPlugin.IsPackageFullyInstalled(); }
        }

        /// <summary>
        /// The MonoPInvokeCallback attribute lets Unity's ahead-of-time compilation expose this
        /// static method as a native-callable function pointer.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(InstallChangedCallback))]
        public static void OnChunkChangedThunk(System.UInt32 chunkid)
        {
            try
            {
                // A null check covers the case where nothing is subscribed, so native callbacks
                // are safely ignored.
                if (OnChunkInstalled != null)
                    OnChunkInstalled(chunkid);
            }
            catch (System.Exception e)
            {
                // The handler's exception is logged through native code and then swallowed, so the
                // thunk always returns normally to its native caller.
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

        [UnityAOT.MonoPInvokeCallback(typeof(InstallChangedCallback))]
        public static void OnProgressChangedThunk(System.UInt32 progress)
        {
            try
            {
                if (OnProgressChanged != null)
                    OnProgressChanged(progress);
            }
            catch (System.Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

        [UnityAOT.MonoPInvokeCallback(typeof(InstallCompletedCallback))]
        public static void OnInstallCompletedThunk()
        {
            try
            {
                if (OnInstallCompleted != null)
                    OnInstallCompleted();
            }
            catch (System.Exception e)
            {
                Log.LogCallbackException(Utils.FormatException(e));
            }
        }

    }

    /// <summary>
    /// These are raw bindings to the StreamingInstall library; the manager forwards to them without
    /// changing any arguments.
    /// </summary>
    public class StreamingInstallPlugin
    {
        [DllImport("StreamingInstall")]
        public static extern Int32 InitializePlugin(Int32 creationFlags);

        [DllImport("StreamingInstall")]
        public static extern Int32 UpdatePlugin();

        [DllImport("StreamingInstall")]
        public static extern void RegisterInstallCompletedCallback(InstallCompletedCallback callback);

        [DllImport("StreamingInstall")]
        public static extern void RemoveInstallCompletedCallback(InstallCompletedCallback callback);

        [DllImport("StreamingInstall")]
        public static extern void RegisterProgressChangedCallback(InstallChangedCallback callback);

        [DllImport("StreamingInstall")]
        public static extern void RemoveProgressChangedCallback(InstallChangedCallback callback);

        [DllImport("StreamingInstall")]
        public static extern void RegisterChunkChangedCallback(InstallChangedCallback callback);

        [DllImport("StreamingInstall")]
        public static extern void RemoveChunkChangedCallback(InstallChangedCallback callback);

        /// <summary>
        /// Marshaling the return as I1 reads a one-byte native bool; the default bool marshaling
        /// would read a four-byte value.
        /// </summary>
        [DllImport("StreamingInstall")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool AreChunksInstalled([MarshalAs(UnmanagedType.LPArray)] int[] chunkIds, int chunkCount);

        [DllImport("StreamingInstall", EntryPoint = "IsChunkInstalled")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsChunkInstalled(UInt32 chunkId);

        [DllImport("StreamingInstall")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UpdateInstallOrder([MarshalAs(UnmanagedType.LPArray)] int[] chunkIds, int chunkCount);

        [DllImport("StreamingInstall")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool IsPackageFullyInstalled();
    }
}
