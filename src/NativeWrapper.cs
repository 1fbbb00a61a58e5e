using System.Runtime.InteropServices;

namespace FoilPrint106
{
    public static class NativeWrapper
    {
        /// <summary>
        /// Instances passed to CreateDevice must stay referenced until DestroyDevice, because the
        /// marshaled pointer does not keep the delegate alive.
        /// </summary>
        public delegate void CallbackDispatchFunc(ushort cmd, byte success, System.IntPtr pData, uint length);

        public delegate void CallbackErrorFunc(byte dir, int errorCode);

        /// <summary>
        /// Loaded on the first call, so a missing file surfaces there as DllNotFoundException, not
        /// at startup.
        /// </summary>
        private const string DllName = "foil_print_usb.dll";

        /// <summary>
        /// Create device command.
        /// </summary>
        /// <param name="cbProto"> delegate CallbackDispatchFunc. </param>
        /// <param name="cbError"> delegate CallbackErrorFunc. </param>
        /// <returns> 0 </returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int CreateDevice(CallbackDispatchFunc cbProto, CallbackErrorFunc cbError);

        /// <summary>
        /// Destroy device command.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern void DestroyDevice();

        /// <summary>
        /// Send command.
        /// </summary>
        /// <param name="cmd"> Command code. </param>
        /// <param name="arr"> Data. </param>
        /// <param name="len"> Data lenght. </param>
        /// <returns> 0 </returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int SendCommand(ushort cmd, byte[] arr, int len);

        /// <summary>
        /// Set firmware.
        /// </summary>
        /// <param name="arr"> Firmware data. </param>
        /// <param name="len"> Firmware data lenght. </param>
        /// <returns> 0 </returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetFirmware(byte[] arr, uint len);

        /// <summary>
        /// len is the byte count native code reads from arr, so it must not exceed arr.Length.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetImageFull(byte[] arr, uint len);
    }
}
