/*
 * Declares the firewall rule interface for COM interop. ComImport and TypeIdentifier with the GUID
 * make it the same type as the type library's, and calls go through vtable slots in declaration
 * order. Each gap member stands for unused slots, so every declared property keeps the position of
 * its native counterpart. Adding, removing or reordering a member shifts all the slots after it.
 */
namespace NetFwTypeLib
{
    /// <summary>
    /// COM interop declaration of a Windows Firewall rule; only the properties FirewallEdit uses,
    /// with vtable gaps for the others.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    [global::System.Runtime.InteropServices.Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
    public interface INetFwRule
    {
        string Name
        {
            // Strings cross as BSTR in both directions.
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(1)]
            get;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(1)]
            set;
        }

        string Description
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(2)]
            get;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(2)]
            set;
        }

        string ApplicationName
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(3)]
            get;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            [global::System.Runtime.InteropServices.DispId(3)]
            set;
        }

        /// <summary>
        /// Reserves two slots, the getter and setter of the property named beside it, so Protocol
        /// lands after them.
        /// </summary>
        void _VtblGap1_2(); // serviceName

        int Protocol
        {
            [global::System.Runtime.InteropServices.DispId(5)]
            get;
            [global::System.Runtime.InteropServices.DispId(5)]
            set;
        }

        /// <summary>
        /// Reserves ten slots: a getter and a setter for each of the five properties listed.
        /// </summary>
        void _VtblGap2_10(); // LocalPorts, RemotePorts, LocalAddresses, RemoteAddresses, IcmpTypesAndCodes

        /// <summary>
        /// The enum is marshaled as its integer value, so its numbers must equal the type
        /// library's.
        /// </summary>
        NET_FW_RULE_DIRECTION_ Direction
        {
            [global::System.Runtime.InteropServices.DispId(11)]
            get;
            [global::System.Runtime.InteropServices.DispId(11)]
            set;
        }

        void _VtblGap3_4(); // Interfaces, InterfaceTypes

        /// <summary>
        /// A bool in a COM interface is marshaled as VARIANT_BOOL by default.
        /// </summary>
        bool Enabled
        {
            [global::System.Runtime.InteropServices.DispId(14)]
            get;
            [global::System.Runtime.InteropServices.DispId(14)]
            set;
        }

        void _VtblGap4_2(); // Grouping

        int Profiles
        {
            [global::System.Runtime.InteropServices.DispId(16)]
            get;
            [global::System.Runtime.InteropServices.DispId(16)]
            set;
        }

        void _VtblGap5_2(); // EdgeTraversal

        /// <summary>
        /// Native members after Action are not declared; that is harmless, since slots are found by
        /// position from the start.
        /// </summary>
        NET_FW_ACTION_ Action
        {
            [global::System.Runtime.InteropServices.DispId(18)]
            get;
            [global::System.Runtime.InteropServices.DispId(18)]
            set;
        }
    }
}
