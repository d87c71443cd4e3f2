/*
 * Declares the firewall's rule collection. Slot order is Count (skipped), Add, Remove and Item
 * (skipped), then the enumerator, so foreach over the collection works through GetEnumerator.
 */
namespace NetFwTypeLib
{
    /// <summary>
    /// COM interop declaration of the firewall's rule collection: Add and the enumeration.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.TypeIdentifier]
    [global::System.Runtime.InteropServices.Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
    public interface INetFwRules : global::System.Collections.IEnumerable
    {
        void _VtblGap1_1(); // Count

        [global::System.Runtime.InteropServices.DispId(2)]
        void Add([global::System.Runtime.InteropServices.In][global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Interface)] INetFwRule rule);

        void _VtblGap2_2(); // Remove, Item

        /// <summary>
        /// -4 is the standard dispatch ID for a new enumerator; the marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, whose items are objects to cast.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(global::System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler))]
        new global::System.Collections.IEnumerator GetEnumerator();
    }
}
