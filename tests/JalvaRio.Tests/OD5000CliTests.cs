using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using OD5000Cli;
using Xunit;

namespace JalvaRio.Tests {
/// <summary>
/// The sensor protocol: framing of requests, parsing of replies, the reply helpers and, with the
/// stand-in sensors of stubs/lan.sh (10.77.0.2 and 10.77.0.3), the socket and its task thread.
/// </summary>
public class OD5000CliTests {
  /// <summary>
  /// Builds a byte array from int literals, keeping the low byte of each value.
  /// </summary>
  static byte[] B(params int[] v) {
    return v.Select(x => (byte)x).ToArray();
  }

  /// <summary>
  /// Encodes into a buffer of the socket's full size and returns only the n bytes that CmdsToBytes
  /// reports as written.
  /// </summary>
  static byte[] Frame(params Cmd[] cmds) {
    var buf = new byte[SensorSocket.BUFF_SIZE];
    int n = SensorSocket.CmdsToBytes(cmds, buf);
    return buf.Take(n).ToArray();
  }

  /// <summary>
  /// ReuseAddress is set before Bind so the socket can take port 5011 on all addresses alongside
  /// other sockets bound to that port.
  /// </summary>
  static SensorSocket Bound() {
    var s = new SensorSocket();
    s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
    s.Bind(new IPEndPoint(IPAddress.Any, 5011));
    return s;
  }

  static readonly IPEndPoint Sensor2 = new IPEndPoint(IPAddress.Parse("10.77.0.2"), 5011);

  /// <summary>
  /// Each request item is a tag, a length byte and its payload, with numbers big-endian. CmdHead
  /// 0x20 carries the sequence 0x1234 and 0x0506. MacHead 0x28 carries its sequence, the six MAC
  /// bytes and 0, 1. MemRead 0x30 carries a 4-byte address and a 2-byte count of bytes taken from
  /// its array: byte[3] asks for 3, ushort[3] for 6, and int[300] for 1200 = 0x04B0.
  /// </summary>
  [Fact]
  public void CmdsToBytesFramesEachRequestItem() {
    Assert.Equal(B(0x20, 4, 0x12, 0x34, 0x05, 0x06,
                   0x28, 10, 0x0A, 0x0B, 0xFC, 0xF1, 0xCD, 0x01, 0x02, 0x03, 0, 1,
                   0x30, 6, 1, 2, 3, 4, 0, 3,
                   0x30, 6, 0, 0, 0, 0x10, 0, 6,
                   0x30, 6, 0, 0, 0, 0x20, 0x04, 0xB0),
      Frame(new CmdHead(0x1234, 0x0506), new MacHead(0x0A0B, "fc:f1:cd:01:02:03"),
        new MemRead(0x01020304, new byte[3]), new MemRead(0x10, new ushort[3]),
        new MemRead(0x20, new int[300])));
    // MemWrite 0x40 has length 4 for the address, followed by a 2-byte data length and the data
    // itself. An int value is written as its 4 big-endian bytes.
    Assert.Equal(B(0x40, 4, 0x0A, 0x0B, 0x0C, 0x0D, 0, 3, 7, 8, 9,
                   0x40, 4, 0, 0, 1, 0, 0, 4, 0x11, 0x22, 0x33, 0x44),
      Frame(new MemWrite(0x0A0B0C0D, B(7, 8, 9)), new MemWrite(0x100, 0x11223344)));
  }

  /// <summary>
  /// ReplyTo is tag 0x10, then the port 5011 = 0x1393, then the four address bytes, with no length
  /// byte.
  /// </summary>
  [Fact]
  public void CmdsToBytesFramesReplyTo() {
    Assert.Equal(B(0x10, 0x13, 0x93, 10, 77, 0, 1),
      Frame(new ReplyTo(IPAddress.Parse("10.77.0.1"), 5011)));
  }

  /// <summary>
  /// Reply tags are the request tags with 0x80 set (0xA0, 0xB0, 0xC0, and 0xA8 below), and parsing
  /// returns 1 when the head's sequence matches. Each MemRead fills its own array big-endian by
  /// element size: 0x0102 and 0xFFFE as words, and 0x00000100 = 256 and 0xFFFFFFFE = -2 as ints.
  /// </summary>
  [Fact]
  public void ParseFillsTheRequestItems() {
    using(var s = new SensorSocket()) {
      var bytes = new byte[3];
      var words = new ushort[2];
      var ints = new int[2];
      Assert.Equal(1, s.ParseVA(B(0xA0, 4, 0x12, 0x34, 0, 5,
                                  0xB0, 3, 0x61, 0x62, 0x63,
                                  0xB0, 4, 0x01, 0x02, 0xFF, 0xFE,
                                  0xB0, 8, 0, 0, 1, 0, 0xFF, 0xFF, 0xFF, 0xFE,
                                  0xC0, 4, 0, 0, 0, 0x40),
        new CmdHead(0x1234, 5), new MemRead(0, bytes), new MemRead(0, words), new MemRead(0, ints),
        new MemWrite(0x40, 1)));
      Assert.Equal("abc", Encoding.ASCII.GetString(bytes));
      Assert.Equal(new ushort[] { 0x0102, 0xFFFE }, words);
      Assert.Equal(new[] { 0x100, -2 }, ints);
      // a status word: laser on, output 1
      Assert.Equal(1, s.ParseVA(B(0xB0, 4, 0x40, 0x01, 0, 0), new MemRead(0, ints)));
      Assert.Equal(SensorStat.LASER | SensorStat.OUTPUT1, (SensorStat)ints[0]);

      // A MAC head sent to the broadcast MAC gets the responder's own MAC back in rmac.
      var mh = new MacHead(0x0203, OD5000.BroadcastMac());
      var mbuf = new byte[2];
      Assert.Equal(1, s.ParseA(B(0xA8, 10, 2, 3, 0xFC, 0xF1, 0xCD, 1, 2, 3, 0, 1, 0xB0, 2, 0x4F, 0x44),
        new Cmd[] { mh, new MemRead(0, mbuf) }));
      Assert.Equal(B(0xFC, 0xF1, 0xCD, 1, 2, 3), (byte[])mh.rmac);
      Assert.Equal("OD", Encoding.ASCII.GetString(mbuf));

      // A reply with sequence 0x1235 to a 0x1234 request gives 0 and leaves the read array as it
      // was.
      var untouched = new byte[2];
      Assert.Equal(0, s.ParseVA(B(0xA0, 4, 0x12, 0x35, 0, 0, 0xB0, 2, 1, 2),
        new CmdHead(0x1234, 0), new MemRead(0, untouched)));
      Assert.Equal(new byte[2], untouched);
    }
  }

  /// <summary>
  /// An 0xE0 item in a reply raises an exception whose message names the error code: 0xEB reads
  /// WRITE_PROTECTED and 0x01 does not. A reply that lacks an expected item, or whose length byte
  /// claims more bytes than remain, raises EIllegalReply.
  /// </summary>
  [Fact]
  public void ParseRejectsErrorAndMalformedReplies() {
    using(var s = new SensorSocket()) {
      var ex = Assert.ThrowsAny<Exception>(() => s.ParseVA(B(0xA0, 4, 0, 1, 0, 0, 0xE0, 2, 0, 0xEB),
        new CmdHead(1, 0), new MemWrite(0x100, 5)));
      Assert.Contains("WRITE_PROTECTED", ex.Message);
      ex = Assert.ThrowsAny<Exception>(() => s.ParseVA(B(0xA0, 4, 0, 1, 0, 0, 0xE0, 2, 0, 0x01),
        new CmdHead(1, 0), new MemWrite(0x100, 5)));
      Assert.DoesNotContain("WRITE_PROTECTED", ex.Message);
      // the second item is missing
      Assert.Throws<EIllegalReply>(() => s.ParseVA(B(0xA0, 4, 0, 1, 0, 0),
        new CmdHead(1, 0), new MemRead(0, new byte[4])));
      // the length byte runs past the end
      Assert.Throws<EIllegalReply>(() => s.ParseVA(B(0xA0, 4, 0, 1, 0, 0, 0xB0, 4, 1, 2),
        new CmdHead(1, 0), new MemRead(0, new byte[4])));
    }
  }

  /// <summary>
  /// Both sockets bind loopback port 0, so the system picks free ports and port 5011 is left alone.
  /// Receive with no items returns 1 and keeps the reply, which CheckSeq then compares: 258 =
  /// 0x0102 matches and gives 1, 259 gives 0, and a reply that starts with a MAC head gives -1 even
  /// with the same sequence.
  /// </summary>
  [Fact]
  public void CheckSeqReadsTheLastReceivedReply() {
    using(var a = new SensorSocket())
    using(var b = new SensorSocket()) {
      a.Bind(new IPEndPoint(IPAddress.Loopback, 0));
      b.Bind(new IPEndPoint(IPAddress.Loopback, 0));
      b.ReceiveTimeout = 2000;
      a.SendTo(B(0xA0, 4, 1, 2, 0, 0), b.LocalEndPoint);
      Assert.Equal(1, b.Receive(new Cmd[0]));
      Assert.Equal(1, b.CheckSeq(258));
      Assert.Equal(0, b.CheckSeq(259));
      a.SendTo(B(0xA8, 10, 1, 2, 0xFC, 0xF1, 0xCD, 1, 2, 3, 0, 1), b.LocalEndPoint);
      b.Receive(new Cmd[0]);
      Assert.Equal(-1, b.CheckSeq(258));
    }
  }

  [Fact]
  public void ReplyAndAddressHelpers() {
    Assert.Equal(0x1234, OD5000.GetSeq(B(0xA0, 4, 0x12, 0x34, 0, 0)));
    Assert.Equal(0x0203, OD5000.GetSeq(B(0xA8, 10, 2, 3, 0xFC, 0xF1, 0xCD, 1, 2, 3, 0, 1)));
    Assert.Equal(-1, OD5000.GetSeq(B(0x28, 10, 2, 3, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0, 1)));

    var mac = OD5000.ParseMac("fc:f1:cd:01:02:03");
    Assert.Equal(B(0xFC, 0xF1, 0xCD, 1, 2, 3), mac);
    Assert.Equal(B(0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF), OD5000.BroadcastMac());
    Assert.Equal("FC:F1:CD:01:02:03", OD5000.MacToString(mac));
    Assert.Equal("FC:F1:CD:01:02:03", OD5000.MacToString(B(9, 9, 0xFC, 0xF1, 0xCD, 1, 2, 3, 9), 2, 6));

    var mask = IPAddress.Parse("255.255.255.0");
    var local = IPAddress.Parse("10.77.0.1");
    Assert.True(OD5000.SubnetMatch(IPAddress.Parse("10.77.0.200"), local, mask));
    Assert.False(OD5000.SubnetMatch(IPAddress.Parse("10.77.1.2"), local, mask));
  }

  /// <summary>
  /// A synchronous round trip: SendTo frames the head and the read, and ReceiveFrom parses the
  /// reply into product and sets from to the sender's address.
  /// </summary>
  [Fact]
  public void SyncExchangeReadsTheProductCode() {
    using(var s = Bound()) {
      var head = new CmdHead();
      var product = new byte[4];
      var read = new MemRead(0, product);
      s.SendTo(Sensor2, head, read);
      EndPoint from = new IPEndPoint(IPAddress.Any, 0);
      int r = -1;
      // the socket's 100 ms timeout: allow a few tries for the first reply
      for(int i = 0; i < 20 && r < 0; i++) {
        // A receive timeout surfaces as SocketException and is retried; 20 tries give the sensor
        // about two seconds.
        try { r = s.ReceiveFrom(ref from, head, read); } catch(SocketException) { }
      }
      Assert.Equal(1, r);
      Assert.Equal("OD5k", Encoding.ASCII.GetString(product));
      Assert.Equal(Sensor2.Address, ((IPEndPoint)from).Address);
    }
  }

  /// <summary>
  /// Runs body on the UI thread with a socket whose task thread invokes on a shown form; errors
  /// reach the list given to body.
  /// </summary>
  static void WithTask(Action<SensorSocket, List<Exception>> body) {
    Ui.Run(() => {
      var form = new Form();
      form.Show();
      var errors = new List<Exception>();
      using(var s = Bound()) {
        // Each error reported by the task thread is added to the list, and the callback answers
        // false.
        s.TaskStart(form, ex => { errors.Add(ex); return false; });
        try {
          body(s, errors);
        } finally {
          // TaskMode stays true until the task thread has ended, so the loop pumps until it falls,
          // letting queued invokes run while the form is still open.
          s.TaskStop();
          Ui.PumpUntil(() => !s.TaskMode, 2000);
          form.Close();
        }
      }
    });
  }

  [Fact]
  public void EnumSensorsListsTheStandInSensors() {
    // a third responder on 10.77.0.1 answers with another product code, then with the first four
    // characters of "JALRAREN "
    using(var fake = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
    using(var send = new UdpClient())
    WithTask((s, errors) => {
      fake.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
      // Bound to the broadcast address on the sensors' port, so it receives the enumeration's
      // broadcast query.
      fake.Bind(new IPEndPoint(IPAddress.Broadcast, 5011));
      int answered = 0;
      // Loops until a receive throws, which happens once fake is disposed at the end of the using
      // block.
      var th = new System.Threading.Thread(() => {
        try {
          var q = new byte[64];
          while(true) {
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            fake.ReceiveFrom(q, ref ep);
            var product = Encoding.ASCII.GetBytes(answered == 0 ? "XXXX" : "JALR");
            // The 12-byte reply copies the query's sequence from bytes 2 and 3, the same place
            // GetSeq reads it, so that it matches the request.
            send.Send(B(0xA0, 4, q[2], q[3], 0, 0, 0xB0, 4).Concat(product).ToArray(), 12, (IPEndPoint)ep);
            answered++;
          }
        } catch(Exception) { }
      });
      th.IsBackground = true;
      th.Start();
      var items = new List<IPAddress>();
      // twice: the sensors answer both, and each address is listed once
      s.EnumSensors(items);
      Ui.PumpUntil(() => items.Count >= 2, 3000);
      // The extra pump time lets late or duplicate answers arrive before the list is checked.
      Ui.Pump(300);
      Assert.Equal(new[] { "10.77.0.2", "10.77.0.3" }, items.Select(a => a.ToString()).OrderBy(a => a));
      s.EnumSensors(items);
      Ui.PumpUntil(() => items.Count >= 3, 3000);
      Ui.Pump(300);
      Assert.Equal(2, answered);
      Assert.Equal(new[] { "10.77.0.1", "10.77.0.2", "10.77.0.3" }, items.Select(a => a.ToString()).OrderBy(a => a));
      Assert.Empty(errors);
    });
  }

  /// <summary>
  /// TaskInterval sends every 50 ms and calls back on each reply. The third call returns false, and
  /// no further reply is reported during the extra 400 ms.
  /// </summary>
  [Fact]
  public void TaskIntervalRepeatsUntilTheCallbackDeclines() {
    WithTask((s, errors) => {
      var product = new byte[4];
      var froms = new List<string>();
      s.TaskInterval(Sensor2, new Cmd[] { new CmdHead(), new MemRead(0, product) }, 50, true, (c, from) => {
        froms.Add(from.ToString());
        return froms.Count < 3;
      });
      Assert.True(Ui.PumpUntil(() => froms.Count >= 3, 3000));
      Ui.Pump(400);
      Assert.Equal(3, froms.Count);
      Assert.All(froms, f => Assert.Equal("10.77.0.2:5011", f));
      Assert.Equal("OD5k", Encoding.ASCII.GetString(product));
      Assert.Empty(errors);
    });
  }

  /// <summary>
  /// Registers 50 jobs and unregisters them all, over and over for a second, while the task thread
  /// runs. The 60000 ms interval and the null callback mean the jobs matter only as list entries.
  /// dbg_task_err stays null as long as the task thread records no error.
  /// </summary>
  [Fact]
  public void RegisteringWhileTheTaskRunsKeepsTheListWhole() {
    WithTask((s, errors) => {
      var idle = new IPEndPoint(IPAddress.Parse("10.77.0.99"), 5011);
      for(int t0 = Environment.TickCount; Environment.TickCount - t0 < 1000; ) {
        for(int i = 0; i < 50; i++)
          s.TaskInterval(idle, new Cmd[] { new CmdHead(), new MemRead(0, new byte[4]) }, 60000, false, null);
        s.UnregisterAll();
      }
      Assert.Null(s.dbg_task_err);
    });
  }

  [Fact]
  public void TaskOnceWithoutAnswerReportsNoResponse() {
    bool stopped = false;
    WithTask((s, errors) => {
      int replies = 0;
      int t0 = Environment.TickCount;
      s.TaskOnce(new IPEndPoint(IPAddress.Parse("10.77.0.99"), 5011),
        new Cmd[] { new CmdHead(), new MemRead(0, new byte[4]) }, 100, true, (c, f) => { replies++; return false; });
      Assert.True(Ui.PumpUntil(() => errors.Count > 0, 3000));
      int ms = Environment.TickCount - t0;
      Assert.InRange(ms, 900, 1500);
      Ui.Pump(1300);
      Assert.IsType<ENoResponse>(Assert.Single(errors));
      Assert.Equal(0, replies);
      Assert.True(s.TaskMode);
      // Stopped here as well, so the result can be asserted after WithTask, whose finally stops
      // the task again.
      s.TaskStop();
      stopped = Ui.PumpUntil(() => !s.TaskMode, 2000);
    });
    Assert.True(stopped);
  }
}
}
