/*
 * Declares a COM interop view of the Windows firewall policy interface with two members, the
 * current profile types and the rule collection.
 */
namespace NetFwTypeLib
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    [global::System.Runtime.InteropServices.Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
    public interface INetFwPolicy2
    {
        int CurrentProfileTypes
        {
            [global::System.Runtime.InteropServices.DispId(1)]
            get;
        }

        /// <summary>
        /// Fills the ten vtable slots between the two members so Rules is called at its real slot
        /// position.
        /// </summary>
        void _VtblGap1_10(); // FirewallEnabled ... UnicastResponsesToMulticastBroadcastDisabled

        INetFwRules Rules
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
            [global::System.Runtime.InteropServices.DispId(7)]
            get;
        }
    }
}
