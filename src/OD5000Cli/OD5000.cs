using System;
using System.Net;

namespace OD5000Cli
{
	/// <summary>
	/// Item tags of the wire format. Request tags equal the Cmd codes; each reply tag is its request
	/// tag plus 0x80, as in Reply.
	/// </summary>
	static class TAG
	{
		public const byte
			REPLY_TO =		0x10,
			TAG_SEQ =		0x20,	// Cmd.CMD_HEAD
			SUB_SEQ =		0x28,	// Cmd.MAC_HEAD
			MEM_READ =		0x30,
			MEM_WRITE =		0x40,
			SEQ =			0xa0,
			MAC_SEQ =		0xa8,
			MEM_REPLY =		0xb0,
			MEM_ERR =		0xe0;
	}

	/// <summary>
	/// Helpers for replies, MAC addresses and subnets.
	/// </summary>
	static class OD5000
	{
		/// <summary>
		/// The seq of a reply's head item (SEQ or MAC_SEQ), else -1; the program's own echoed
		/// requests start with SUB_SEQ and so match no registered request.
		/// </summary>
		public static int GetSeq(byte[] reply)
		{
			int tag = reply[0] & 0xF8;
			if (tag != TAG.SEQ && tag != TAG.MAC_SEQ) return -1;
			return (reply[2] << 8) + reply[3];
		}

		public static byte[] ParseMac(string s)
		{
			return SensorSocket.Mac.Parse(s).Bytes;
		}

		public static byte[] BroadcastMac()
		{
			return SensorSocket.Mac.Broadcast().Bytes;
		}

		public static string MacToString(byte[] mac)
		{
			return new SensorSocket.Mac(mac).ToString();
		}

		public static string MacToString(byte[] buf, int offset, int count)
		{
			return new SensorSocket.Mac(buf, offset).ToString();
		}

		public static bool SubnetMatch(IPAddress ip, IPAddress local, IPAddress mask)
		{
			byte[] a = ip.GetAddressBytes();
			byte[] b = local.GetAddressBytes();
			byte[] m = mask.GetAddressBytes();
			for (int i = 0; i < m.Length; i++)
				if ((a[i] & m[i]) != (b[i] & m[i])) return false;
			return true;
		}
	}
}
