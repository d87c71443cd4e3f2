/*
 * Local copies of three type-library enums, each with only one member. TypeIdentifier ties them to
 * the library's enums by scope GUID and name, and their values must match the library's.
 */
namespace NetFwTypeLib
{
    [global::System.Runtime.InteropServices.TypeIdentifier("58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08", "NetFwTypeLib.NET_FW_IP_PROTOCOL_")]
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_ANY = 256
    }

    [global::System.Runtime.InteropServices.TypeIdentifier("58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08", "NetFwTypeLib.NET_FW_RULE_DIRECTION_")]
    public enum NET_FW_RULE_DIRECTION_
    {
        NET_FW_RULE_DIR_IN = 1
    }

    [global::System.Runtime.InteropServices.TypeIdentifier("58FBCF7C-E7A9-467C-80B3-FC65E8FCCA08", "NetFwTypeLib.NET_FW_ACTION_")]
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_ALLOW = 1
    }
}
