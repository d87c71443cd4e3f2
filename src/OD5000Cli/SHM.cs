namespace OD5000Cli {
	/// <summary>
	/// Byte offsets into the sensor's shared memory map. Most fields are 4-byte words, so
	/// neighbouring offsets differ by 4.
	/// </summary>
	static class SHM {
		public const int PRODUCT_CODE = 0;
		public const int SENSOR_VERSION = 4;
		public const int APP_VER = 8;
		public const int IP_CURR = 12;
		public const int IP_SET = 16;
		public const int NETNODE = 20;
		public const int MAC_BASE = 24;
		public const int NETMASK = 32;
		public const int GATEWAY = 36;
		public const int PAIR_IP = 40;
		public const int GRAB_IP = 44;
		public const int SET_TIME = 48;
		public const int FPGA_VER = 56;	// FPGA identifier
		public const int WIDE_TYPE = 56;	// This is used when App_GetInfo

		public const int APP_PID = 64;
		public const int SHMD_PID = 68;

		public const int APP_EXEC = 76;	// temporary

		public const int _SETT_CHANGED = 80;
		public const int _SETT_SAVE = 84;
		public const int LED = 88;	// [% per channel]
		public const int dbg_w = 92;	// watchout temporary

		public const int SERIAL_NO_FAKE = 176;	// Allowed to change any time [32] char[32]

		public const int ZYNQ_TEMP = 96;

		public const int PEAK_POS = 124;	// Current peaks and valleys [!!RESERVED!!]

		public const int BOOT_TIME = 256;	// Unixtime of sensor boot
		public const int WD_STATE = 260;	// Call Main_WatchDog to update
		public const int BUTTON_STATE = 264;	// Front display button state
		public const int INPUT_STATE = 268;	// External input state
		public const int FS_FREE = 272;	// Free space on /frm/ partition in MB
		public const int FS_TOTAL = 276;	// Total space on /frm/ partition in MB
		public const int WRITTEN_FROM = 280;
		public const int TIMESTAMP0 = 284;
		public const int TEMPER = 288;
		public const int TOTAL_UPTIME = 292;
		public const int LASER_UPTIME = 296;	// Amount of hours laser wasn't disable == Power is on
		public const int DATE_TIME = 300;	// Set request UTC time
		public const int HOSTNAME = 304;	// Sensor hostname
		/// <summary>
		/// Two bytes directly in front of DESCRIPTION: 350 + 2 = 352.
		/// </summary>
		public const int DESCRIPTION_CP = 350;	// [2 bytes] *CP potentially*: inner hack to set non-latin char encoding
		public const int DESCRIPTION = 352;	// Allowed to change any time [32] char[32]
		public const int DISPLAY_TEXT = 384;	// DISPLAY_ALL specific [10] char[10]

		public const int TEACH_MULT = 436;	// teaching automation control to limit LD temperature
		public const int HOLD_MULT = 440;

		// Push settings
		public const int PUSH_MODE_EDP = 464;
		public const int PUSH_RATE_EDP = 468;	// Actual publishment frequency from manager
		public const int PUSH_MODE = 480;
		public const int PUSH_RATE = 484;	// Actual publishment frequency hardware

		// Display value
		public const int DISPL_VALUE = 496;

		public const int STAT = 500;	// To see last measurement NSEC

		public const int DISPL_NSEC = 504;
		public const int DISPL_INDEX = 508;	// Indicates sequantial serial number for every new value

		// Channel 1
		public const int CH1 = 512;
		public const int CH_ENABLED1 = 512;
		public const int MEASURE1 = 516;

		public const int FACE1 = 520;
		public const int BACK1 = 524;
		public const int MED1 = 528;
		public const int MAVE1 = 532;

		public const int ZEROSET_VALUE1 = 544;
		public const int SPAN1 = 548;
		public const int OFFSET1 = 552;

		public const int HOLD_MODE1 = 556;
		public const int REF_THICK1 = 560;	// thickness in millimeters
		public const int TEACH_REQ1 = 564;
		public const int HOLD_REQ1 = 568;

		public const int HI1 = 580;
		public const int LO1 = 584;
		public const int HYS1 = 588;

		public const int ONE_SHOT1 = 596;	// last hi-lo bypass value missed on startup
		public const int ON_DELAY1 = 600;	// deltadelay counter for activating output
		public const int OFF_DELAY1 = 604;	// deltadelay counter for deactivating output

		public const int ALARM_MODE1 = 608;
		public const int CLAMP_VALUE1 = 612;	// use alarm value
		public const int ALARM_DELAY1 = 616;	// inner counter
		public const int ALARM_REC1 = 620;

		// Channel 2
		public const int CH2 = 640;
		public const int CH_ENABLED2 = 640;
		public const int MEASURE2 = 644;

		public const int FACE2 = 648;
		public const int BACK2 = 652;
		public const int MED2 = 656;
		public const int MAVE2 = 660;

		public const int ZEROSET_VALUE2 = 672;
		public const int SPAN2 = 676;
		public const int OFFSET2 = 680;

		public const int HOLD_MODE2 = 684;
		public const int REF_THICK2 = 688;	// thickness in millimeters
		public const int TEACH_REQ2 = 692;
		public const int HOLD_REQ2 = 696;

		public const int HI2 = 708;
		public const int LO2 = 712;
		public const int HYS2 = 716;

		public const int ONE_SHOT2 = 724;	// last hi-lo bypass value missed on startup
		public const int ON_DELAY2 = 728;	// deltadelay counter for activating output
		public const int OFF_DELAY2 = 732;	// deltadelay counter for deactivating output

		public const int ALARM_MODE2 = 736;
		public const int CLAMP_VALUE2 = 740;	// use alarm value
		public const int ALARM_DELAY2 = 744;	// inner counter
		public const int ALARM_REC2 = 748;

		// Channel 3
		public const int CH3 = 768;
		public const int CH_ENABLED3 = 768;
		public const int MEASURE3 = 772;

		public const int FACE3 = 776;
		public const int BACK3 = 780;
		public const int MED3 = 784;
		public const int MAVE3 = 788;

		public const int ZEROSET_VALUE3 = 800;
		public const int SPAN3 = 804;
		public const int OFFSET3 = 808;

		public const int HOLD_MODE3 = 812;
		public const int REF_THICK3 = 816;	// thickness in millimeters
		public const int TEACH_REQ3 = 820;
		public const int HOLD_REQ3 = 824;

		public const int HI3 = 836;
		public const int LO3 = 840;
		public const int HYS3 = 844;

		public const int ONE_SHOT3 = 852;	// last hi-lo bypass value missed on startup
		public const int ON_DELAY3 = 856;	// deltadelay counter for activating output
		public const int OFF_DELAY3 = 860;	// deltadelay counter for deactivating output

		public const int ALARM_MODE3 = 864;
		public const int CLAMP_VALUE3 = 868;	// use alarm value
		public const int ALARM_DELAY3 = 872;	// inner counter
		public const int ALARM_REC3 = 876;

		// Channel 4
		public const int CH4 = 896;
		public const int CH_ENABLED4 = 896;
		public const int MEASURE4 = 900;

		public const int FACE4 = 904;
		public const int BACK4 = 908;
		public const int MED4 = 912;
		public const int MAVE4 = 916;

		public const int ZEROSET_VALUE4 = 928;
		public const int SPAN4 = 932;
		public const int OFFSET4 = 936;

		public const int HOLD_MODE4 = 940;
		public const int REF_THICK4 = 944;	// thickness in millimeters
		public const int TEACH_REQ4 = 948;
		public const int HOLD_REQ4 = 952;

		public const int HI4 = 964;
		public const int LO4 = 968;
		public const int HYS4 = 972;
		
		public const int ONE_SHOT4 = 980;	// last hi-lo bypass value missed on startup
		public const int ON_DELAY4 = 984;	// deltadelay counter for activating output 
		public const int OFF_DELAY4 = 988;	// deltadelay counter for deactivating output

		public const int ALARM_MODE4 = 992;
		public const int CLAMP_VALUE4 = 996;	// use alarm value
		public const int ALARM_DELAY4 = 1000;	// inner counter
		public const int ALARM_REC4 = 1004;

		public const int DISTANCE_MASK = 3168;

		public const int WAVE_FORM = 1024;	// Comes in response to load_from config file
		public const int WAVE_MASK = 2048;	// Comes in response to load_from config file

		// VOLATILE DATA ZONE!
		// All settings below can be changed on the fly!
		public const int SETT_BASE = 3072;
		public const int SETT_BYTES = 256;

		/// <summary>
		/// These are the same values as CH1..CH4. Use them as base_addr in OffsetOf to index a
		/// field within one channel.
		/// </summary>
		public const int SETT2_BASE = 512;
		public const int CH1_BASE = 512;
		public const int CH2_BASE = 640;
		public const int CH3_BASE = 768;
		public const int CH4_BASE = 896;
		
		public const int MODIFIED = 3072;	// is key to childs of shamon like a lamport clock

		public const int PTHR = 3076;	// Both are common for peak mode
		public const int PDM = 3080;	// Peak detection mode
		public const int PVAL = 3084;	// If 0 (PVAL_OFF) not applied, 1 (PVAL_ON) -just accept 2 (PVAL_HYS)-apply Hi-Lo window

		// Sampling mode
		public const int SAMPL = 3088;	// Sampling mode fanancer in-code
		public const int SAMPL_UPPER = 3092;	// prototype upper peak
		public const int SAMPL_LOWER = 3096;	// prototype lower peak

		public const int ANTHR = 3100;
		public const int SHUTT = 3104;	// Bypass if pwidth less than this time (12.5 ns per packet)
		public const int CROP_12_5US = 3112;	// Throw away leading and trailing N * 12.5 us
		public const int WIDMAX = 3120;	// Params of valid wavelet
		public const int WIDMIN = 3124;
		public const int LASER_DISABLED = 3136;	// Cam determines target when zero
		public const int MASK_MODE = 3140;	// Disable regions in near/far peak finding
		public const int PEAK_NUMBERING = 3144;	// 0=left-to-right;1=right-to-left
		public const int LASER_POWER = 3152;	// See FPGA/Header_sensor.h. Loaded through constraints
		public const int IMAGER_SENSITIVITY = 3156;	// Adjusting 0 - min 3 - max

		public const int MASK1_START = 3168;	// This set defines near peak forbidden mask
		/// <summary>
		/// The numbers in this note are the MASK1_* and SETT_BASE offsets and the MASK1_START_PXL
		/// reference, not a measured range.
		/// </summary>
		public const int MASK1_END = 3172;	// (3172-3168) us <~> (3647-3072) mm <~> ~ 4182 pixels
		public const int MASK2_START = 3176;
		public const int MASK2_END = 3180;
		public const int MASK3_START = 3184;
		public const int MASK3_END = 3188;
		public const int MASK4_START = 3192;
		/// <summary>
		/// These four start/end pairs fill eight consecutive words, 3168 to 3196.
		/// </summary>
		public const int MASK4_END = 3196;	// End of defaults

		// Input
		public const int INPUT_POLLAR = 3216;
		public const int INPUT_FILTER = 3220;
		public const int INPUT_ACTION = 3224;

		// Misc settings
		public const int MOUNT = 3232;	// +dt: differences simillar cameras mounted in pair image
		public const int FAR_PLUS = 3236;
		public const int DIFT = 3240;
		public const int EXTT = 3244;
		public const int RS485_ENABLED = 3248;
		public const int TIME_SYNC = 3260;

		// Storage report
		public const int STO_BASE = 3264;
		public const int STO_INDEX = 3264;
		public const int STO_COUNT = 3268;
		public const int STO_STATE = 3272;
		public const int STO_LAST = 3276;
		public const int STO_QUOTA = 3280;
		public const int STO_RATE = 3284;
		public const int STO_REPEAT = 3288;
		public const int STO_CONDITION = 3292;
		public const int STO_CH = 3296;
		public const int STO_THRESHOLD = 3300;
		public const int STO_DELAY = 3304;
		public const int STO_REQ = 3312;	// See STO_REQ_...
		public const int STO_FORMAT = 3316;	// 0=text; 0!=binary
		public const int STO_FILES = 3324;

		// Debug zone
		public const int DEB_BASE = 3328;
		public const int DEB_NSEC = 3328;
		
		public const int DEB_PEAKS = 3348;
		public const int DEB_EXPO = 3380;
		public const int DEB_SAMPL_NSEC = 3384;

		// READONLY ZONE
		// Please don't write to this!

		public const int HOLD_COUNT1 = 3392;	// [abscissa]
		public const int HOLD_COUNT2 = 3396;
		public const int HOLD_COUNT3 = 3400;
		public const int HOLD_COUNT4 = 3404;

		public const int HOLD_TIME1 = 3408;	// [usec]
		public const int HOLD_TIME2 = 3412;
		public const int HOLD_TIME3 = 3416;
		public const int HOLD_TIME4 = 3420;

		public const int HOLD_VALUE1 = 3424;	// [mm]
		public const int HOLD_VALUE2 = 3428;
		public const int HOLD_VALUE3 = 3432;
		public const int HOLD_VALUE4 = 3436;

		public const int RAW_VALUE1 = 3440;
		public const int RAW_VALUE2 = 3444;
		public const int RAW_VALUE3 = 3448;
		public const int RAW_VALUE4 = 3452;

		public const int MIN_VALUE1 = 3456;
		public const int MIN_VALUE2 = 3460;
		public const int MIN_VALUE3 = 3464;
		public const int MIN_VALUE4 = 3468;

		public const int MAX_VALUE1 = 3472;
		public const int MAX_VALUE2 = 3476;
		public const int MAX_VALUE3 = 3480;
		public const int MAX_VALUE4 = 3484;

		// Entry
		public const int STAT1 = 3488;
		public const int STAT2 = 3492;
		public const int STAT3 = 3496;
		public const int STAT4 = 3500;

		// Operator zone
		public const int OP_IP = 3520;	// points to CH1, CH2, CH3 or CH4
		public const int OP_OP = 3524;	// Operator to apply
		public const int OP_OPERAND = 3528;	// Input for 1-operand operator
		public const int OP_RESULT = 3532;	// ditto

		// Readonly mask bounds in pixel
		public const int MASK1_START_PXL = 3552;
		public const int MASK1_END_PXL = 3556;
		public const int MASK2_START_PXL = 3560;
		public const int MASK2_END_PXL = 3564;
		public const int MASK3_START_PXL = 3568;
		public const int MASK3_END_PXL = 3572;
		public const int MASK4_START_PXL = 3576;
		public const int MASK4_END_PXL = 3580;

		public const int CALIB2_BASE = 3584;
		public const int FACT2_BASE = 3584;

		public const int SERIAL_NO_RESERVED = 3760;	// Hardware included in config file

		// VOLATILE DATA ZONE ENDING HERE

		public const int CALIB_BASE = 3840;

		public const int FACT_BASE = 3840;

		/// <summary>
		/// A 128-byte step from CALIB_BASE holds 84 bytes of parameters with room to spare.
		/// </summary>
		public const int K1 = 3840;	// We suppose that we'll need no more than 21 shorts or 42 or up to 84 bytes of calibration parameter. Need step 128

		// Factory part
		public const int CENTER = 4008;
		public const int SPC = 4012;
		public const int SUBTYPE = 4012;

		// TICK[0 to 10] will hold ticks -32767 - Far, 10 - Center, 32767 - Near
		public const int TICK0 = 4016;
		public const int TICK1 = 4020;
		public const int TICK2 = 4024;
		public const int TICK3 = 4028;
		public const int TICK4 = 4032;
		public const int TICK5 = 4036;
		public const int TICK6 = 4040;
		public const int TICK7 = 4044;
		public const int TICK8 = 4048;
		public const int TICK9 = 4052;
		public const int TICK10 = 4056;

		public const int NEAR_MM = 4064;
		public const int FAR_MM = 4068;
		public const int CENTER_MM = 4072;
		
		public const int CROP_NEAR_MM = 4080;
		public const int CROP_FAR_MM = 4084;
		
		// Factory part ending here

		public const int CALIB_DATE = 4088;	// SHM_AINTR_TM0

		public const int CALIB_REQ = 4092;

		// Dynamics
		public const int HIGHLIGHT = 4188;	// Highlighting configured channel on the Display

		// Push service data
		public const int PUSH_BASE = 4320;
		public const int PUSH_ADDR = 4320;	// ANSII/UNICODE NULL term. string: Actual address from manager
		public const int PUSH_IP = 4324;
		public const int PUSH_PORT = 4322;
		public const int PUSH_STAT = 4340;	// Actual push service status
		public const int PUSH_NSEC = 4344;	// Actual push counter
		public const int PUSH_SERIAL = 4348;	// Actual PUSH serial. Increased after each successful push
		public const int PUSH_CMD = 4338;
		public const int PUSH_FIFO = 4352; // 32 values SENSOR_VALUE structure

		/// <summary>
		/// This is 16384 - 32 = 16352, so the last 32 bytes lie just below WAVE_LINEAR (16384).
		/// </summary>
		public const int WAVEL_PEAKS = 4096 * 4 - 32;	// Topmost level

		public const int WAVE_LINEAR = 4096 * 4;

		/// <summary>
		/// The two normalize tables start 0x1000 (4096) bytes apart: 0xe000 = 57344 and 0xf000 =
		/// 61440.
		/// </summary>
		public const int CALIB_M0_BASE = /*top*/0xf000;	// Low resolution normalize
		public const int CALIB_M1_BASE = /*top*/0xe000;	// High resolution normalize

		// .bin Commands vairey
		public const int EXEC_FILESIZE = 12284;	// 4 bytes
		public const int EXEC_FILENAME = 12288;	// 512 bytes

		/// <summary>
		/// 0xf000000 = 251658240, above every offset in this map, so it can be combined with an
		/// offset without overlapping it.
		/// </summary>
		public const int UPDATE_ADDR = 0xf000000;	// NEEDED BIT in address for updating operation

		/// <summary>
		/// Converts a byte address into a word index relative to base_addr. Example: OffsetOf(HI1,
		/// CH1_BASE) = (580 - 512) / 4 = 17. An addr below base_addr gives a negative index. A
		/// non-multiple of 4 is truncated toward zero.
		/// </summary>
		public static int OffsetOf(int addr, int base_addr) { return (addr - base_addr) / 4; }
	}
}
