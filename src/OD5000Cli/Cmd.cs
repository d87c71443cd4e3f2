/*
 * Defines small command objects, each tagged by its constructor with a one-byte code that is read
 * back through Code. The subclasses hold the fields for a command header, a MAC header, a memory
 * read, a memory write and a reply-to endpoint. CmdHead takes default sequence numbers from a
 * static counter shared by all its instances. MacHead takes them from a static Random shared by
 * all subclasses.
 */
using System;
using System.Net; using System.Text;

namespace OD5000Cli
{
public class Cmd
{
	public const byte DATA_CHUNK = 0;
	public const byte REPLY_TO = 16;
	public const byte CMD_HEAD = 32;
	public const byte MAC_HEAD = 40;
	public const byte MEM_READ = 48;
	public const byte MEM_WRITE = 64;

	public Cmd() { }

	protected byte code;
	public byte Code {
		get { return code; }
	}

	protected static Random random = new Random();
}

class CmdHead : Cmd
{
	static UInt16 seq_serial = 60000;

	/// <summary>
	/// Returns the current value and then advances the counter, so values run 60000..65535 and
	/// repeat; e.g. after returning 65535 the counter wraps to 0 and is reset to 60000.
	/// </summary>
	static UInt16 next_seq()
	{
		UInt16 d = seq_serial;

		seq_serial++;

		if (seq_serial == 0)
			seq_serial = 60000;

		return d;
	}

	public int seq {
		get { return seq_; }
		protected set { seq_ = value; }
	}

	public int netnode {
		get { return netnode_; }
		protected set { netnode_ = value; }
	}

	public CmdHead(int seq, int netnode)
	{
		code = CMD_HEAD;
		this.seq = seq;
		this.netnode = netnode;
	}

	public CmdHead()
	{
		code = CMD_HEAD;
		seq = next_seq();
		netnode = 0;
	}

	int seq_;
	int netnode_;
}

class MacHead : Cmd
{
	public int seq {
		get { return seq_; }
		protected set { seq_ = value; }
	}

	public object smac {
		get { return smac_; }
		protected set { smac_ = value; }
	}

	public object rmac {
		get { return rmac_; }
		protected set { rmac_ = value; }
	}

	public MacHead(int seq, Object mac)
	{
		code = MAC_HEAD;

		// A negative seq means "pick one": Next(30000) yields 0..29999, giving 30000..59999.
		if(seq >= 0)
			this.seq = seq;
		else
			this.seq = 30000 + random.Next(30000);

		smac = mac;
		// With no receiver given, rmac defaults to six zero bytes.
		rmac = new byte[6];
	}

	public MacHead(int seq, Object smac, Object rmac)
	{
		code = MAC_HEAD;

		if(seq >= 0)
			this.seq = seq;
		else
			this.seq = 30000 + random.Next(30000);

		this.smac = smac;
		this.rmac = rmac;
	}

	int seq_;
	Object smac_;
	Object rmac_;
}

class MemRead : Cmd
{
	public int addr {
		get { return addr_; }
		protected set { addr_ = value; }
	}

	public Object obj {
		get { return obj_; }
		protected set { obj_ = value; }
	}

	public MemRead(int addr, Object obj)
	{
		code = MEM_READ;
		this.addr = addr;
		this.obj = obj;
	}

	int addr_;
	Object obj_;
}

class MemWrite : Cmd
{
	public int addr {
		get { return addr_; }
		protected set { addr_ = value; }
	}

	public Object obj {
		get { return obj_; }
		protected set { obj_ = value; }
	}

	public MemWrite(int addr, Object obj)
	{
		code = MEM_WRITE;
		this.addr = addr;
		this.obj = obj;
	}

	int addr_;
	Object obj_;
}

class ReplyTo : Cmd
{
	public IPAddress address;
	public UInt16 port;

	public ReplyTo(IPAddress address, UInt16 port)
	{
		code = REPLY_TO;
		this.address = address;
		this.port = port;
	}
}
}
