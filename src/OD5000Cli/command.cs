using System;

namespace OD5000Cli
{
	// commands からサーバに送る形式
	//			先頭バイトで、以後のbyte長を示す
	//			0番目は生存確認
	// 一般型			(8-nbit), J, data J=7 data is xbit array
	// 拡張型			0, J, n, type J=7
	// MAC head		0, 1, n,  h1, h2, n byte
	// go-mac			0, 2         スレーブへ送るコマンド
	// there-is-mac	0, 3         応答
	// restart			0, 4         スレーブへ送るコマンド
	// on-master		0, 5, d, mp, c d:dip-sw, mp:my-port(little endian), c:round-number
	// to-master		0, 6, d, mp, c
	// I'm-alive		0, 9, n
	// I'm-ready		0, A, n
	//
	// サーバからのコマンド内容
	// -array head; command length
	// 0 expect OK code

	public enum CMD : Byte {CODE_MASK = 0xf8, DATA_CHUNK = 0x00, REPLY_TO = 0x10, CMD_HEAD = 0x20, MAC_HEAD = 0x28, MEM_READ = 0x30, MEM_WRITE = 0x40}
	/// <summary>
	/// Each reply code is its command code plus 0x80, e.g. CMD_HEAD 0x20 gives 0xa0 and MEM_READ
	/// 0x30 gives 0xb0. CODE_MASK 0xf8 clears the low three bits before comparing.
	/// </summary>
	public enum REPLY : Byte {CODE_MASK = 0xf8, CMD_HEAD = 0xa0, MAC_HEAD = 0xa8, MEM_READ = 0xb0, MEM_WRITE = 0xc0, DATA_PUSH = 0xd0, ERR_CODE = 0xe0}

	/// <summary>
	/// Same byte values as the REPLY enum, for use where a plain Byte constant is needed. Both must
	/// change together.
	/// </summary>
	static class Reply
	{
		public const Byte
			CMD_HEAD = 		0xa0,	// n,j=7,res=0,head,n
			MAC_HEAD = 		0xa8,	// n,j=7,res=0,head,n
			MEM_READ = 		0xb0,	// n,j=7,res=0,adrs,data
			MEM_WRITE = 	0xc0,	// n,j=7,res=0,adrs,n
			DATA_PUSH = 	0xd0,	// n,j=7,res=0,adrs,channel,data
			ERR_CODE = 		0xe0;	// n,j=7,res=0,head,err code
	}
	/// <summary>
	/// Values of 100 and above are display selections only. The int constants must stay equal to
	/// the HoldMode enum.
	/// </summary>
	static class HOLD_MODE
	{
		public const int
			IGNORE = 0,	// 使わない場合
			PEAK = 1,
			BOTTOM =  2,
			SAMPLE_HOLD = 3,	// モードではない
			AUTO_PEAK = 4,	// 初期値
			AUTO_BOTTOM = 5,
			PEAK_TO_PEAK = 6,	// NORMAL, ZERO-SET, AVERAGE × PEAK-TO-PEAK

			NORMAL = 7,
			_NORMAL = 100,			// 表示用指定 正反射、拡散反射を含む
			AVE = 101,			// 表示用指定 AVE
			_PEAK_TO_PEAK = 102; // 表示用指定 NORMAL, ZERO-SET, AVERAGE × PEAK-TO-PEAK
	}
	/// <summary>
	/// _RESET_EVER has no counterpart in HoldReq, so casting 4 to HoldReq gives an unnamed value.
	/// </summary>
	static class HOLD_REQ
	{
		public const int
			_NOP = 0,
			ON = 1,
			OFF = 2,
			RESET = 3,
			_RESET_EVER = 4;
	}
	/// <summary>
	/// Kept numerically equal to HOLD_REQ so ints and enum values can be cast either way.
	/// </summary>
	public enum HoldReq : int {_NOP = 0, ON = 1, OFF = 2, RESET = 3}
	public enum HoldMode : int
	{
		IGNORE = 0,
		PEAK = 1,
		BOTTOM = 2,
		SAMPLE_HOLD = 3,	// モードではない
		AUTO_PEAK = 4,	// 初期値
		AUTO_BOTTOM = 5,
		PEAK_TO_PEAK = 6,	// NORMAL, ZERO-SET, AVERAGE × PEAK-TO-PEAK

		NORMAL = 7,
		_NORMAL = 100,			// 表示用指定 正反射、拡散反射を含む
		AVE = 101,			// 表示用指定 AVE
		_PEAK_TO_PEAK = 102 // 表示用指定 NORMAL, ZERO-SET, AVERAGE × PEAK-TO-PEAK
	}

	static class CROP
	{
		public const int NEAR = 0, CENTER = 1, FAR = 2;
	}
	public enum Crop {NEAR = 0, CENTER = 1, FAR = 2}
	static class CALIB_REQ { public const int NONE = 0,	DISPL = 1, CALIB = 9;}
	public enum CalibReq {NONE = 0,	DISPL = 1, CALIB = 9}

	static class SUBTYPE
	{
		public const uint
			SPC = 1U,
			WIDE = 2U;
	}

	/// <summary>
	/// Flags combine, so 3 means both SPC and WIDE.
	/// </summary>
	[Flags] public enum SubType : uint
	{
		SPC = 1U,
		WIDE = 2U
	}
	static class SENSOR_STAT
	{
		public const uint
			OUTPUT1 = 0x00010000U,
			OUTPUT2 = 0x00020000U,
			OUTPUT3 = 0x00040000U,
			OUTPUT4 = 0x00080000U,
			INPUT = 0x01000000U,
			PUSH = 0x02000000U,
			LESS_PEAK = 0x04000000U,
			ALARM = 0x08000000U,
			TIME_SYNC = 0x10000000U,
			NOSPACE = 0x20000000U,
			LASER = 0x40000000U;
	}

	/// <summary>
	/// Sensor flags use the upper 16 bits, so they can share one word with the low channel bits of
	/// ChStat.
	/// </summary>
	[Flags] public enum SensorStat : uint
	{
		OUTPUT1		= 0x00010000U,
		OUTPUT2		= 0x00020000U,
		OUTPUT3		= 0x00040000U,
		OUTPUT4		= 0x00080000U,
		INPUT		= 0x01000000U,
		PUSH		= 0x02000000U,
		LESS_PEAK	= 0x04000000U,
		ALARM		= 0x08000000U,
		TIME_SYNC	= 0x10000000U,
		NOSPACE		= 0x20000000U,
		LASER		= 0x40000000U
	}

	static class CH_STAT
	{
		public const uint
			ENABLED =		0x00000001U,
			OUTPUT =		0x00000002U,
			INVALID =		0x00000004U,
			ZEROSET =		0x00000010U,	// ゼロセット
			HOLD =			0x00000020U,
			ZERO_TOGGLE =	0x00000040U,
			RESET_TOGGLE =	0x00000080U,
			LO =			0x00000100U,
			GO =			0x00000200U,
			HI =			0x00000400U,
			ALARM_ =		0x00040000U;
	}

	/// <summary>
	/// ALARM_ is bit 18 (0x40000), apart from the low judgement bits LO, GO and HI.
	/// </summary>
	[Flags] public enum ChStat : uint
	{
		ENABLED		= 0x00000001U,
		OUTPUT		= 0x00000002U,
		INVALID		= 0x00000004U,
		ZEROSET		= 0x00000010U,// ゼロセット
		HOLD		= 0x00000020U,
		ZERO_TOGGLE	= 0x00000040U,
		RESET_TOGGLE = 0x00000080U,
		LO			= 0x00000100U,
		GO			= 0x00000200U,
		HI			= 0x00000400U,
		ALARM_		= 0x00040000U
	}
	static class WaveForm
	{
		public const int PixelCount = 512;
	}

	/// <summary>
	/// Index codes rather than microseconds, e.g. 3 means 100 µs. 9 selects automatic.
	/// </summary>
	static class SAMPL     // RS0, RS1で指定
	{
		public const int
			USEC12_5 = 0,
			USEC25 = 1,
			USEC50 = 2,
			USEC100 = 3,
			USEC200 = 4,
			USEC500 = 5,
			USEC1000 = 6,
			USEC2000 = 7,
			USEC5000 = 8,
			AUTO = 9;
	}
	public enum Sampl	// RS0, RS1で指定
	{
	    USEC12_5 = 0,
	    USEC25 = 1,
	    USEC50 = 2,
	    USEC100 = 3,
	    USEC200 = 4,
	    USEC500 = 5,
	    USEC1000 = 6,
	    USEC2000 = 7,
	    USEC5000 = 8,
	    AUTO = 9
	}
	/// <summary>
	/// Request codes. StorageState reports the resulting state on its own scale.
	/// </summary>
	static class StorageReq
	{
		public const int STOP = 0, START = 1, SAVE_NOW = 2;
	}

	public enum STO_REQ : int {STOP = 0, START = 1, SAVE_NOW = 2}

	static class StorageState
	{
		public const int STOP = 0, IDLE = 1, WAIT = 2, BUSY = 3, DONE = 4;
	}
	/// <summary>
	/// Codes from 106 up use a separate range from the trigger conditions 0 to 5.
	/// </summary>
	static class STO_COND
	{
		public const int
			IMMEDIATE = 0,
			ALARM_OFF = 1,
			ALARM_ON = 2,
			TH_UP_EDGE = 3,
			TH_DOWN_EDGE = 4,
			TH_DOWN_BOTH = 5,
			_OUTPUT_ON = 106,
			_OUTPUT_OFF = 107;
	}
	/// <summary>
	/// One display letter per status flag. Case matters: 'H' is HOLD and 'h' is HI.
	/// </summary>
	static class CHAR
	{
		public const char
			ENABLED		= 'e',
			OUTPUT		= 'o',
			INVALID		= 'i',
			ZEROSET		= 'z',
			HOLD		= 'H',
			LO			= 'l',
			GO			= 'g',
			HI			= 'h',
			OUTPUT1		= '1',
			OUTPUT2		= '2',
			OUTPUT3		= '3',
			OUTPUT4		= '4',
			INPUT		= 'I',
			ALARM		= 'A',
			TIME_SYNC	= 'T',
			PUSH		= 'P',
			FS_NOSPACE	= 'F',
			LASER		= 'L';
	}
}
