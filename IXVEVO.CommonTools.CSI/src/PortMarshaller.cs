using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IXVEVO.CommonTools.CSI
{
    /// <summary>
    /// The local spooler's ports through winspool.drv: EnumPorts (level 1) and DeletePort.
    /// </summary>
    public class PortMarshaller : IPortMarshaller
    {
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool EnumPorts(string name, int level, IntPtr ports, int bufferSize, out int needed, out int returned);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool DeletePort(string name, IntPtr hwnd, string portName);

        public List<string> PortList
        {
            get
            {
                var ports = new List<string>();
                int needed, returned;
                // This call passes no buffer and only reports the needed byte count, so its false
                // result is expected.
                EnumPorts(null, 1, IntPtr.Zero, 0, out needed, out returned);
                // At least one byte, so the allocation size is never zero.
                IntPtr buffer = Marshal.AllocHGlobal(Math.Max(needed, 1));
                try
                {
                    if (EnumPorts(null, 1, buffer, needed, out needed, out returned))
                    {
                        // PORT_INFO_1 holds only the pointer to the port name.
                        for (int i = 0; i < returned; i++)
                        {
                            // Entry i starts at i * IntPtr.Size. The names point into this buffer,
                            // so they are copied out before it is freed.
                            ports.Add(Marshal.PtrToStringUni(Marshal.ReadIntPtr(buffer, i * IntPtr.Size)));
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                // An empty list also results when the second call fails, for example because ports
                // were added between the calls.
                return ports;
            }
        }

        public bool DeleteAPort(string portName)
        {
            return DeletePort(null, IntPtr.Zero, portName);
        }
    }
}
