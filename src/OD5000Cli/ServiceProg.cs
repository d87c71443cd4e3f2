using System.Net.Sockets;
using System.Windows.Forms;
using NetFwTypeLib;

namespace OD5000Cli
{
	/// <summary>
	/// Service command codes sent to the device, grouped by range: 9xx maintenance, 1000s update
	/// and file access, 2000s host and IP, 9000s low-level.
	/// </summary>
	static class APP_EXEC
	{
		public const int
			NONE = 0,
			FPGA_RESET = 900,
			CALIB = 950,
			CALIB_ERASE = 958,
			CALIB_MTD2 = 959,
			DBG_FREEZE = 970,
			SET_TIME = 980,
			NET_INIT = 991,
			FULL_INIT = 992,
			FACT_INIT = 999,
			UPD_OPEN = 1000,
			UPD_UPDATE = 1001,
			UPD_CANCEL = 1002,
			READ_FILE = 1010,
			CGI_GET = 1011,
			CGI_POST = 1012,
			CHANGE_HOST = 2001,
			CHANGE_IP = 2002,
			REFRESH_HOST = 2003,
			FORK_FULL = 9001,
			CHANGE_MAC = 9003,
			REBOOT = 9999;
	}
	static class JALRAREN
	{
		/// <summary>
		/// A reply's product field holds four characters, so it is compared with the first four.
		/// </summary>
		public const string PRODUCT_CODE = "JALRAREN ";
		public const int
			DEF_PORT = 5011,
			PUSH_PORT = 5010;
	}
}
