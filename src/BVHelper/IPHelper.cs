using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace BVHelper
{
    /// <summary>
    /// wrapper of the IP Helper API: reads the IPv4 TCP and UDP tables with their owning processes
    /// </summary>
    public class IPHelper
    {
        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;
        private const int UDP_TABLE_OWNER_PID = 1;
        private const uint NO_ERROR = 0;
        private const uint ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// state names by MIB_TCP_STATE number
        /// </summary>
        private static readonly string[] StateNames = { "", "CLOSED", "LISTEN", "SYN_SENT", "SYN_RECEIVED", "ESTAB",
            "FIN_WAIT_1", "FIN_WAIT_2", "CLOSE_WAIT", "CLOSING", "LAST_ACK", "TIME_WAIT", "DELETE_TCB" };

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int pdwSize, bool bOrder, int ulAf, int TableClass, uint Reserved);

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedUdpTable(IntPtr pUdpTable, ref int pdwSize, bool bOrder, int ulAf, int TableClass, uint Reserved);

        private delegate uint d_GetTable(IntPtr table, ref int size, bool order, int af, int tableClass, uint reserved);

        /// <summary>
        /// the TCP rows (MIB_TCPROW_OWNER_PID) then the UDP rows (MIB_UDPROW_OWNER_PID) of this moment
        /// </summary>
        public List<TCPUDPConnection> GetConnections()
        {
            List<TCPUDPConnection> conns = new List<TCPUDPConnection>();
            Dictionary<int, string> names = new Dictionary<int, string>();
            ReadTable(GetExtendedTcpTable, TCP_TABLE_OWNER_PID_ALL, 6, delegate(int[] row)
            {
                conns.Add(NewConnection(Protocol.TCP, row[1], row[2], new IPEndPoint(ToAddress(row[3]), ToPort(row[4])),
                    row[0] < StateNames.Length ? StateNames[row[0]] : row[0].ToString(), row[5], names));
            });
            ReadTable(GetExtendedUdpTable, UDP_TABLE_OWNER_PID, 3, delegate(int[] row)
            {
                conns.Add(NewConnection(Protocol.UDP, row[0], row[1], null, "", row[2], names));
            });
            return conns;
        }

        /// <summary>
        /// asks for the table with the usual size negotiation and hands on each row as its DWORDs
        /// </summary>
        private static void ReadTable(d_GetTable get, int tableClass, int rowDwords, Action<int[]> onRow)
        {
            int size = 0;
            IntPtr buf = IntPtr.Zero;
            try
            {
                uint ret = get(buf, ref size, true, AF_INET, tableClass, 0);
                while (ret == ERROR_INSUFFICIENT_BUFFER)
                {
                    Marshal.FreeHGlobal(buf);
                    buf = Marshal.AllocHGlobal(size);
                    ret = get(buf, ref size, true, AF_INET, tableClass, 0);
                }
                if (ret != NO_ERROR)
                    throw new Win32Exception((int)ret);
                int count = Marshal.ReadInt32(buf);
                int[] row = new int[rowDwords];
                for (int i = 0; i < count; i++)
                {
                    Marshal.Copy(IntPtr.Add(buf, 4 + i * rowDwords * 4), row, 0, rowDwords);
                    onRow(row);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buf);
            }
        }

        private static TCPUDPConnection NewConnection(Protocol protocol, int localAddr, int localPort, IPEndPoint remote,
            string state, int pid, Dictionary<int, string> names)
        {
            TCPUDPConnection conn = new TCPUDPConnection();
            conn.Protocol = protocol;
            conn.Local = new IPEndPoint(ToAddress(localAddr), ToPort(localPort));
            conn.Remote = remote;
            conn.State = state;
            conn.PID = pid;
            string name;
            if (!names.TryGetValue(pid, out name))
            {
                try { name = Process.GetProcessById(pid).ProcessName; }
                catch (Exception) { name = ""; } // the process has ended or can't be read
                names[pid] = name;
            }
            conn.ProcessName = name;
            return conn;
        }

        /// <summary>
        /// the DWORD holds the address bytes in network order
        /// </summary>
        private static IPAddress ToAddress(int dw)
        {
            return new IPAddress(BitConverter.GetBytes(dw));
        }

        /// <summary>
        /// the port is in network byte order in the low two bytes
        /// </summary>
        private static int ToPort(int dw)
        {
            return ((dw & 0xFF) << 8) | ((dw >> 8) & 0xFF);
        }
    }
}
