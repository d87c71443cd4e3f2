/*
 * Sends and receives a binary tag-length command protocol over a broadcast-enabled IPv4 UDP
 * socket. Callers describe a message as an array of Cmd objects: CmdsToBytes packs them into the
 * command buffer before each send, and ParseA checks a reply against the same array and copies
 * read data into the caller's arrays. Besides direct Send and Receive calls, TaskStart runs a
 * background thread that sends registered one-shot or periodic tasks, matches replies to tasks by
 * sequence number and runs callbacks on the form's UI thread. The command and reply buffers and
 * recvlen are fields reused by every call, so each send overwrites the previous encoding and each
 * receive the previous reply.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;

namespace OD5000Cli
{
    public class SensorSocket : Socket 
    {
        /// <summary>
        /// Size of both buffers; every receive reads at most this many bytes, and an encoding
        /// longer than this makes CmdsToBytes throw IndexOutOfRangeException.
        /// </summary>
        public const int BUFF_SIZE = 1500;
        /// <summary>
        /// Milliseconds after a send, measured with Environment.TickCount, after which the task
        /// thread treats a sent task as timed out.
        /// </summary>
        public const int RECV_TIMEOUT_TC = 1000;
        /// <summary>
        /// Last problem seen by the task thread, as text: caught exceptions and replies whose
        /// sequence number matches no task end up here instead of stopping the thread.
        /// </summary>
        public string dbg_task_err;
        /// <summary>
        /// The two optional trailing bytes of a MAC-headed reply whose length is at least 10;
        /// unchanged otherwise.
        /// </summary>
        public byte dbg_opt0, dbg_opt1;

        private byte[] command = new byte[BUFF_SIZE]; 
        private byte[] reply = new byte[BUFF_SIZE];
        /// <summary>
        /// Byte count of the last receive into reply; ParseA uses it to limit parsing when given
        /// the internal buffer.
        /// </summary>
        private int recvlen = 0;
        private bool task_mode; 
        /// <summary>
        /// Filled with the sender by the task thread's ReceiveFrom and passed to receive callbacks.
        /// </summary>
        private EndPoint from = new IPEndPoint(IPAddress.Any, 0);
        /// <summary>
        /// Set by TaskStop or on ObjectDisposedException and checked once per loop pass; nothing
        /// sets it back to false, so after TaskStop a later TaskStart's thread exits at once.
        /// </summary>
        private bool stop = false;

        /// <summary>
        /// Read and changed by the task thread and by TaskInterval/TaskOnce/Unregister from the
        /// caller, each access under lock (obj_list); the task thread walks a copy, so no lock is
        /// held while a callback runs.
        /// </summary>
        private List<task_obj> obj_list = new List<task_obj>();
        /// <summary>
        /// One registered send: what to send and where, whether and how often to repeat, and the
        /// state of the current send/response cycle. seq links replies back to the task; -1 means
        /// cmds carried no sequence head.
        /// </summary>
        private class task_obj
        {
            public int seq;
            /// <summary>
            /// True from a send until a matching reply arrives, only when need_response is set; a
            /// timeout while true is reported to the error callback.
            /// </summary>
            public bool wait_for_response;
            public bool sent_flag; // send complete
            public bool need_response;
            /// <summary>
            /// A one-shot task is sent on the first pass after registration whatever send_interval
            /// says, and is not re-armed after a timeout unless the error callback asks for it.
            /// </summary>
            public bool send_once;
            public EndPoint target = null;
            public RecvCallBack recv_callback = null;
            public Cmd[] cmds = null;
            /// <summary>
            /// Minimum milliseconds between sends of a periodic task.
            /// </summary>
            public int send_interval = 0;
            /// <summary>
            /// Starts at the creation time; the interval and timeout checks both measure from this
            /// tick.
            /// </summary>
            public int last_send_tc = 0;
            public task_obj()
            {
                last_send_tc = Environment.TickCount;
            }
        }

        /// <summary>
        /// A receive waiting with no datagram throws SocketException after about 100 ms because of
        /// the receive timeout.
        /// </summary>
        public SensorSocket() : base(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) 
        {
            EnableBroadcast = true;
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 100);
        }
        /// <summary>
        /// True while the task thread runs: set before the thread starts and cleared when its loop
        /// ends.
        /// </summary>
        public bool TaskMode { get { return task_mode; } protected set { task_mode = value; } }

        /// <summary>
        /// Returning true re-arms the timed-out task for another send; false removes it.
        /// </summary>
        public delegate bool ErrCallBack(Exception ex);
        /// <summary>
        /// Returning true keeps the task registered (a periodic task is re-armed, a one-shot task
        /// keeps receiving replies until its timeout); false removes it.
        /// </summary>
        public delegate bool RecvCallBack(Cmd[] cmds, EndPoint from);
        #region task
        /// <summary>
        /// Each pass of the thread sends due tasks and handles timeouts, then reads every pending
        /// datagram, then sleeps 1 ms. The loop ends on TaskStop, when mainform is disposed or on
        /// ObjectDisposedException. Callbacks go through mainform.Invoke, so they run on the form's
        /// UI thread while this thread waits for their bool result.
        /// </summary>
        public void TaskStart(Form mainform, ErrCallBack err_callback)
        {
            TaskMode = true;
            Thread th = new Thread(delegate()
            {
                while (!stop && !mainform.IsDisposed)
                {
                    try
                    {
                        int tc = Environment.TickCount;
                        // Walks a copy backwards, so entries added or removed meanwhile do not
                        // shift the ones still to come.
                        task_obj[] objs;
                        lock (obj_list) objs = obj_list.ToArray();
                        for (int i = objs.Length - 1; i >= 0; i--)
                        {
                            task_obj o = objs[i];
                            if (o == null)
                            {
                                lock (obj_list) obj_list.Remove(o);
                            }
                            else if (o.sent_flag)
                            { // SEND COMPLETE
                                // Example: sent at tick 5000 with no reply; at tick 6001 the
                                // difference is 1001 > 1000, so this branch runs.
                                if (tc - o.last_send_tc > RECV_TIMEOUT_TC)
                                {
                                    // With no pending response a periodic task is re-armed and a
                                    // one-shot task dropped; with a pending response err_callback
                                    // decides.
                                    bool rearm = !o.send_once;
                                    if (o.wait_for_response)
                                    {
                                        rearm = (bool)mainform.Invoke(err_callback, new ENoResponse("task response timeout"));
                                    }
                                    if (rearm)
                                    {
                                        o.sent_flag = false;
                                    }
                                    else
                                    {
                                        lock (obj_list) obj_list.Remove(o);
                                    }
                                }
                            }
                            else if (o.send_once || tc - o.last_send_tc >= o.send_interval)
                            {
                                // With null cmds nothing is sent, but the task still goes through
                                // the sent and timeout cycle.
                                if (o.cmds != null)
                                {
                                    SendTo(o.cmds, SocketFlags.None, o.target);
                                }
                                o.sent_flag = true;
                                o.last_send_tc = tc;
                                // need_response is copied at every send so each send starts a
                                // fresh wait.
                                o.wait_for_response = o.need_response;
                            }
                        }
                        // Available is the byte count queued on the socket, so all pending
                        // datagrams are read before the next pass.
                        while (Available > 0)
                        {
                            recvlen = ReceiveFrom(reply, ref from);
                            int rseq = OD5000.GetSeq(reply);
                            task_obj o;
                            // Matching uses seq only: with several tasks on one sequence number
                            // the first in list order gets the reply, and a negative rseq is never
                            // matched, so tasks registered with -1 never receive replies here.
                            lock (obj_list) o = rseq < 0 ? null : obj_list.Find(delegate(task_obj x) { return x.seq == rseq; });
                            if (o != null)
                            {
                                // ParseA fills arrays held in o.cmds, such as a MemRead buffer,
                                // before the callback reads them. Its 0 result on a sequence
                                // mismatch is not checked; if it throws, the outer catch records
                                // the error and the remaining datagrams are read on the next pass.
                                ParseA(reply, o.cmds);
                                bool cancel = false;
                                if (o.recv_callback != null)
                                {
                                    cancel = (bool)mainform.Invoke(o.recv_callback, o.cmds, from);
                                }
                                // A periodic task whose callback returns true is cleared for its
                                // next interval send; a one-shot task stays marked as sent, so it
                                // only collects further replies until the timeout removes it.
                                if (cancel && !o.send_once) o.sent_flag = false;
                                o.wait_for_response = false;
                                // With no callback cancel stays false, so such a task is removed
                                // after its first matching reply.
                                if (!cancel) lock (obj_list) obj_list.Remove(o);
                            }
                            else dbg_task_err = "recved seq no is not registered;" + rseq;
                        }
                        // Keeps the loop from spinning; interval and timeout accuracy depend on
                        // this pass period and TickCount resolution.
                        Thread.Sleep(1);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Raised once the socket has been closed; ends the loop.
                        stop = true;
                    }
                    catch (Exception ex)
                    {
                        dbg_task_err = ex.GetType().ToString() + ":" + ex.Message;
                    }
                }
                TaskMode = false;
            });
            th.Start();
        }
        public void TaskStop()
        {
            stop = true;
        }
        /// <summary>
        /// Registers a periodic task. The sequence number comes from cmds[0] when it is a CmdHead
        /// (TAG_SEQ) or MacHead (SUB_SEQ), otherwise -1; cmds must be non-null and non-empty here.
        /// The returned seq is the key for Unregister.
        /// </summary>
        public int TaskInterval(EndPoint target, Cmd[] cmds, int send_interval, bool need_response, RecvCallBack callback)
        {
            task_obj o = new task_obj();
            o.target = target;
            o.send_interval = send_interval;
            o.cmds = cmds;
            o.recv_callback = callback;
            if (cmds[0].Code == TAG.TAG_SEQ) o.seq = ((CmdHead)cmds[0]).seq;
            else if (cmds[0].Code == TAG.SUB_SEQ) o.seq = ((MacHead)cmds[0]).seq;
            else o.seq = -1;
            o.need_response = need_response;
            lock (obj_list) obj_list.Add(o);
            return o.seq;
        }
        /// <summary>
        /// Registers a one-shot task with the same sequence rules as TaskInterval, except that null
        /// cmds are accepted and give seq -1. The task is dropped RECV_TIMEOUT_TC after its send
        /// unless its reply callback removes it earlier.
        /// </summary>
        public int TaskOnce(EndPoint target, Cmd[] cmds, int timeout, bool need_response, RecvCallBack callback)
        {
            task_obj o = new task_obj();
            o.target = target;
            o.send_interval = 0;
            o.cmds = cmds;
            o.recv_callback = callback;
            if (cmds == null) o.seq = -1;
            else if (cmds[0].Code == TAG.TAG_SEQ) o.seq = ((CmdHead)cmds[0]).seq;
            else if (cmds[0].Code == TAG.SUB_SEQ) o.seq = ((MacHead)cmds[0]).seq;
            else o.seq = -1;
            o.need_response = need_response;
            lock (obj_list) obj_list.Add(o);
            o.send_once = true;
            return o.seq;
        }
        /// <summary>
        /// Removes only the first task with that seq; a task already copied by the task thread may
        /// still be handled during that thread's current pass.
        /// </summary>
        public void Unregister(int seq)
        {
            lock (obj_list)
            {
                int i = obj_list.FindIndex(delegate(task_obj x) { return x.seq == seq; });
                if (i >= 0) obj_list.RemoveAt(i);
            }
        }
        public void UnregisterAll()
        {
            lock (obj_list) obj_list.Clear();
        }
        /// <summary>
        /// Broadcasts a 4-byte read of address 0 to port 5011 and adds the address of each sensor
        /// whose reply reads "OD5k" or the first four characters of "JALRAREN " to items, skipping
        /// duplicates.
        /// </summary>
        public void EnumSensors(IList items)
        {
            IPEndPoint ep = new IPEndPoint(IPAddress.Broadcast, JALRAREN.DEF_PORT);
            // The same buffer is shared by every reply: ParseA overwrites it for each sensor just
            // before the callback reads it.
            byte[] product_buf = new byte[4];
            Cmd[] cmds = new Cmd[] { 
                new CmdHead() ,
                new MemRead(SHM.PRODUCT_CODE, product_buf)
            };
            // The start tick for the 200 ms collection window checked in the callback.
            int tc = Environment.TickCount;
            // The method returns before any reply arrives; results reach items later through the
            // task thread, so TaskStart must be running. The callback runs on the UI thread
            // through Invoke.
            TaskOnce(ep, cmds, 100, false, delegate(Cmd[] _cmds, EndPoint from)
            {
                IPAddress ipa = ((IPEndPoint)from).Address;
                String str = Encoding.ASCII.GetString(product_buf,0, 4);
                if (str.Equals("OD5k") || str.Equals(JALRAREN.PRODUCT_CODE.Substring(0, 4))) 
                    if (items.IndexOf(ipa) < 0) items.Add(ipa);
                // Returning true during the first 200 ms keeps the one-shot task, so replies from
                // further sensors still reach this callback; after that the next reply removes it,
                // or else the 1000 ms timeout does.
                return Environment.TickCount - tc < 200;
            });
        }
        #endregion
        /// <summary>
        /// Inspects only the last received reply: -1 if its first byte is not TAG.SEQ or its second
        /// byte is below 4, otherwise 1 if bytes 2 and 3 as a big-endian value equal seq, else 0.
        /// Bytes 0x01, 0x02 give 258.
        /// </summary>
        public int CheckSeq(ushort seq)
        {
            if (reply[0] != TAG.SEQ || reply[1] < 4) return -1;
            else
            {
                int r_seq = (reply[2] << 8) + reply[3];
                if (seq == r_seq) return 1;
                else return 0;
            }
        }

        /// <summary>
        /// A six-byte hardware address.
        /// </summary>
        internal class Mac
        {
            private byte[] mac = new byte[6]; 
            /// <summary>
            /// Returns the internal array itself, so changes made through it change this Mac.
            /// </summary>
            public byte[] Bytes { get { return mac; } }
            /// <summary>
            /// Parses colon-separated hex pairs such as "00:1A:2B:3C:4D:5E"; fewer than six parts
            /// throws, and parts after the sixth are ignored.
            /// </summary>
            public Mac(string s)
            {
                string[] ss = s.Split(new char[] { ':' });
                for (int i = 0; i < 6; i++)
                    mac[i] = byte.Parse(ss[i], System.Globalization.NumberStyles.HexNumber);
            }
            /// <summary>
            /// Copies six bytes starting at offset, so data needs at least offset + 6 bytes.
            /// </summary>
            public Mac(byte[] data, int offset = 0)
            {
                for (int i = 0; i < 6; i++)
                    mac[i] = data[offset + i];
            }
            public static Mac Parse(string s)
            {
                return new Mac(s);
            }
            public static Mac Broadcast()
            {
                return new Mac("FF:FF:FF:FF:FF:FF");
            }
            /// <summary>
            /// Writes uppercase two-digit hex joined by colons, the same form the string
            /// constructor parses.
            /// </summary>
            public override string ToString()
            {
                string r = "";
                for (int i = 0; i < 6; i++ )
                {
                    if (i > 0) r += ":";
                    r += mac[i].ToString("X2");
                }
                return r;
            }
        }

        /// <summary>
        /// Encodes each Cmd in order as a tag byte, a length byte and big-endian fields, and
        /// returns the total byte count. Example: a CmdHead with seq 0x0102 and netnode 0 becomes
        /// TAG_SEQ, 4, 0x01, 0x02, 0x00, 0x00, six bytes. Unknown codes and unsupported obj types
        /// throw.
        /// </summary>
        public static int CmdsToBytes(Cmd[] args, byte[] command)
        {
            int cc = 0;
            foreach (Cmd cmd in args)
            {
                switch (cmd.Code)
                {
                    case TAG.TAG_SEQ:
                    {
                        CmdHead tag = (CmdHead)cmd;
                        command[cc++] = TAG.TAG_SEQ;
                        command[cc++] = 4;
                        // Only the low 16 bits of seq and netnode are sent.
                        command[cc++] = (byte)(tag.seq >> 8);
                        command[cc++] = (byte)(tag.seq);
                        command[cc++] = (byte)(tag.netnode >> 8);
                        command[cc++] = (byte)(tag.netnode);
                        break;
                    }
                    case TAG.SUB_SEQ:
                    {
                        MacHead tag = (MacHead)cmd;
                        command[cc++] = TAG.SUB_SEQ;//40
                        command[cc++] = 10;//6+2+1+1
                        command[cc++] = (byte)(tag.seq >> 8);
                        command[cc++] = (byte)(tag.seq);
                        byte[] mac;
                        // smac is either a six-byte array copied as is, or a string converted by
                        // OD5000.ParseMac.
                        if(tag.smac is byte[]) mac = (byte[])tag.smac;
                        else if(tag.smac is string) mac = OD5000.ParseMac((string)tag.smac);
                        else throw new Exception("YET: MacHead smac is byte[6] or string");
                        for(int i=0;i<6;i++) command[cc++] = mac[i];
                        command[cc++] = 0;
                        command[cc++] = 1;//dest codex 
                        break;
                    }
                    case TAG.MEM_READ:
                    {
                        MemRead tag = (MemRead)cmd;
                        // The read length is the byte size of the target buffer, e.g. a UInt16[10]
                        // asks for 20 bytes, or the Int32 given directly; only its low 16 bits are
                        // sent.
                        int len = 0;
                        if (tag.obj is Byte[]) len = ((Byte[])tag.obj).Length;
                        else if (tag.obj is UInt16[]) len = ((UInt16[])tag.obj).Length << 1;
                        else if (tag.obj is Int32[]) len = ((Int32[])tag.obj).Length << 2;
                        else if (tag.obj is Int32) len = (Int32)tag.obj;
                        else throw new Exception(tag.obj.GetType().ToString());
                        command[cc++] = TAG.MEM_READ;//0x30;
                        command[cc++] = 6;
                        command[cc++] = (byte)(tag.addr >> 24);
                        command[cc++] = (byte)(tag.addr >> 16);
                        command[cc++] = (byte)(tag.addr >> 8);
                        command[cc++] = (byte)(tag.addr);
                        command[cc++] = (byte)(len >> 8);
                        command[cc++] = (byte)(len);
                        break;
                    }
                    case TAG.MEM_WRITE:
                    {
                        MemWrite tag = (MemWrite)cmd;
                        command[cc++] = TAG.MEM_WRITE;
                        // This length byte stays 4, covering the address; a two-byte data length
                        // and the data follow it.
                        command[cc++] = 4;
                        command[cc++] = (byte)(tag.addr >> 24);
                        command[cc++] = (byte)(tag.addr >> 16);
                        command[cc++] = (byte)(tag.addr >> 8);
                        command[cc++] = (byte)(tag.addr);
                        if (tag.obj is Byte[])
                        {
                            Byte[] nv = (Byte[])tag.obj;
                            int len = nv.Length;
                            command[cc++] = (byte)(len >> 8);
                            command[cc++] = (byte)(len);
                            // Byte arrays are copied as is; the wider types below are written
                            // big-endian element by element.
                            Buffer.BlockCopy(nv, 0, command, cc, len);
                            cc += len;
                        }
                        else if (tag.obj is UInt16[])
                        {
                            UInt16[] nv = (UInt16[])tag.obj;
                            int len = nv.Length << 1;
                            command[cc++] = (byte)(len >> 8);
                            command[cc++] = (byte)(len);
                            for (int i = 0; i < nv.Length; i++)
                            {
                                command[cc++] = (byte)(nv[i] >> 8);
                                command[cc++] = (byte)(nv[i]);
                            }
                        }
                        else if (tag.obj is Int32[])
                        {
                            Int32[] nv = (Int32[])tag.obj;
                            int len = nv.Length << 2;
                            command[cc++] = (byte)(len >> 8);
                            command[cc++] = (byte)(len);
                            for (int i = 0; i < nv.Length; i++)
                            {
                                command[cc++] = (byte)(nv[i] >> 24);
                                command[cc++] = (byte)(nv[i] >> 16);
                                command[cc++] = (byte)(nv[i] >> 8);
                                command[cc++] = (byte)(nv[i]);
                            }
                        }
                        else if (tag.obj is Int32)
                        {
                            Int32 nv = (Int32)tag.obj;
                            command[cc++] = 0;
                            command[cc++] = 4;
                            command[cc++] = (byte)(nv >> 24);
                            command[cc++] = (byte)(nv >> 16);
                            command[cc++] = (byte)(nv >> 8);
                            command[cc++] = (byte)(nv);
                        }
                        else if (tag.obj is UInt32)
                        {
                            UInt32 nv = (UInt32)tag.obj;
                            command[cc++] = 0;
                            command[cc++] = 4;
                            command[cc++] = (byte)(nv >> 24);
                            command[cc++] = (byte)(nv >> 16);
                            command[cc++] = (byte)(nv >> 8);
                            command[cc++] = (byte)(nv);
                        }
                        else if (tag.obj is Enum)
                        {
                            // Unboxing to Int32 works only for enums whose underlying type is int;
                            // any other enum throws InvalidCastException.
                            Int32 nv = (Int32)tag.obj;
                            command[cc++] = 0;
                            command[cc++] = 4;
                            command[cc++] = (byte)(nv >> 24);
                            command[cc++] = (byte)(nv >> 16);
                            command[cc++] = (byte)(nv >> 8);
                            command[cc++] = (byte)(nv);
                        }
                        else if (tag.obj is Int16)
                        {
                            Int16 nv = (Int16)tag.obj;
                            command[cc++] = 0;
                            command[cc++] = 2;
                            command[cc++] = (byte)(nv >> 8);
                            command[cc++] = (byte)(nv);
                        }
                        else if (tag.obj is UInt16)
                        {
                            UInt16 nv = (UInt16)tag.obj;
                            command[cc++] = 0;
                            command[cc++] = 2;
                            command[cc++] = (byte)(nv >> 8);
                            command[cc++] = (byte)(nv);
                        }
                        else throw new Exception(tag.obj.GetType().ToString());
                        break;
                    }
                    case TAG.REPLY_TO:
                    {
                        ReplyTo tag = cmd as ReplyTo;
                        command[cc++] = TAG.REPLY_TO;
                        // Only the first four address bytes are written, so an IPv4 address is
                        // expected; this entry has no length byte, the port follows the tag
                        // directly.
                        byte[] ipb = tag.address.GetAddressBytes();
                        command[cc++] = (byte)(tag.port >> 8);
                        command[cc++] = (byte)(tag.port & 0xFF);
                        command[cc++] = ipb[0];
                        command[cc++] = ipb[1];
                        command[cc++] = ipb[2];
                        command[cc++] = ipb[3];
                        break;
                    }
                    default: throw new Exception("unknown cmd");
                }
            }
            return cc;
        }

        /// <summary>
        /// Each send overload encodes args into the shared command buffer and sends exactly the
        /// encoded byte count; they differ only in argument order and whether flags default to
        /// None.
        /// </summary>
        public new void SendTo(Cmd[] args, SocketFlags flags, EndPoint endpoint)
        {
            int cc = CmdsToBytes(args, command);
            base.SendTo(command, cc, flags, endpoint);
        }
        public new void SendTo(Cmd[] args, EndPoint endpoint)
        {
            int cc = CmdsToBytes(args, command);
            base.SendTo(command, cc, SocketFlags.None, endpoint);
        }
        public void SendTo(EndPoint target, SocketFlags flags, params Cmd[] args)
        {
            int cc = CmdsToBytes(args, command);
            base.SendTo(command, cc, flags, target);
        }
        public void SendTo(EndPoint target, params Cmd[] args)
        {
            int cc = CmdsToBytes(args, command);
            base.SendTo(command, cc, SocketFlags.None, target);
        }
        public new void Send(Cmd[] args, SocketFlags flags)
        {
            int cc = CmdsToBytes(args, command);
            base.Send(command, cc, flags);
        }
        public new void Send(Cmd[] args)
        {
            int cc = CmdsToBytes(args, command);
            base.Send(command, cc, SocketFlags.None);
        }
        public void Send(SocketFlags flags, params Cmd[] args)
        {
            int cc = CmdsToBytes(args, command);
            base.Send(command, cc, flags);
        }
        public void _SendX2(params Cmd[] args)
        {
            int cc = CmdsToBytes(args, command);
            base.Send(command, cc, SocketFlags.None);
        }
        /// <summary>
        /// Each receive overload reads up to BUFF_SIZE bytes into the reply buffer, records recvlen
        /// and returns ParseA's result for args; with the 100 ms receive timeout a missing reply
        /// surfaces as SocketException.
        /// </summary>
        public int ReceiveFrom(Cmd[] args, SocketFlags flags,ref EndPoint from)
        {
            recvlen = base.ReceiveFrom(reply, BUFF_SIZE, flags, ref from);
            return ParseA(reply, args); 
        }
        public int ReceiveFrom(Cmd[] args, ref EndPoint from)
        {
            recvlen = base.ReceiveFrom(reply, BUFF_SIZE, SocketFlags.None, ref from);
            return ParseA(reply, args); 
        }
        public int ReceiveFrom(ref EndPoint from, SocketFlags flags, params Cmd[] args)
        {
            recvlen = base.ReceiveFrom(reply, BUFF_SIZE, flags,ref from);
            return ParseA(reply, args); 
        }
        public int ReceiveFrom(ref EndPoint from, params Cmd[] args)
        {
            recvlen = base.ReceiveFrom(reply, BUFF_SIZE, SocketFlags.None, ref from);
            return ParseA(reply, args); 
        }
        public new int Receive(Cmd[] args, SocketFlags flags)
        {
            recvlen = base.Receive(reply, BUFF_SIZE, flags);
            return ParseA(reply, args); 
        }
        public new int Receive(Cmd[] args)
        {
            recvlen = base.Receive(reply, BUFF_SIZE, SocketFlags.None);
            return ParseA(reply, args); 
        }
        public int Receive(SocketFlags flags, params Cmd[] args)
        {
            recvlen = base.Receive(reply, BUFF_SIZE, flags);
            return ParseA(reply, args);
        }
        public int _ReceiveX2(params Cmd[] args)
        {
            recvlen = base.Receive(reply, BUFF_SIZE, SocketFlags.None);
            return ParseA(reply, args); 
        }
        /// <summary>
        /// The same as ParseA, taking the expected commands as params.
        /// </summary>
        public int ParseVA(byte[] reply, params Cmd[] args)
        {
            return ParseA(reply, args); 
        }
        /// <summary>
        /// Walks the reply as one entry per expected Cmd: a byte whose top five bits are the tag
        /// and low three bits the high part of an 11-bit length, a second length byte, then that
        /// many data bytes. Bytes 0x31, 0x04 give tag 0x30 and length 260. Returns 1 when every
        /// entry is accepted, 0 early on a CmdHead sequence mismatch or a SUB_SEQ-tagged reply, and
        /// throws on short or mismatched entries; entries beyond args are ignored.
        /// </summary>
        public int ParseA(byte[] reply, Cmd[] args)
        {
            int c = 0;
            int limit = reply.Length;
            // For the internal buffer only the bytes of the last receive count, so bytes left from
            // an older, longer reply are never read; a caller's array is parsed to its full
            // length.
            if (reply == this.reply && recvlen < limit) limit = recvlen;
            foreach (Cmd cmd in args)
            {
                if (c + 2 > limit) throw new EIllegalReply("reply too short");
                int tag = (reply[c] & 0xF8);
                int len = ((reply[c] & 0x07) << 8) + reply[c + 1];
                int ptr = c + 2;
                if (ptr + len > limit) throw new EIllegalReply("reply length out of range");
                // c now points at the next entry, which also serves as the end bound for reads
                // from this one.
                c += 2 + len;
                switch (cmd.Code)
                {
                    case TAG.TAG_SEQ:
                        {
                            CmdHead _cmd = (CmdHead)cmd;
                            if (tag != TAG.SEQ) throw new Exception("no head");
                            if (len < 4) throw new EIllegalReply("head too short");
                            // Both fields are big-endian 16-bit values; only seq is compared, and
                            // a mismatch returns 0 without parsing later entries.
                            int seq = (reply[ptr++] << 8) + reply[ptr++];
                            int netn = (reply[ptr++] << 8) + reply[ptr++];
                            if (seq != _cmd.seq) return 0;
                            break;
                        }
                    case TAG.SUB_SEQ:
                        {
                            MacHead _cmd = (MacHead)cmd;
                            if (tag == TAG.SUB_SEQ) return 0; //this_is_minus_seq
                            if (tag != TAG.MAC_SEQ) throw new Exception("no head");
                            if (len < 8) throw new EIllegalReply("head too short");
                            int seq = (reply[ptr++] << 8) + reply[ptr++];
                            // Unlike a CmdHead, a sequence mismatch in a MAC-headed reply throws.
                            if (seq != _cmd.seq) throw new Exception("seq miss match");
                            if (_cmd.rmac is byte[])
                            {
                                byte[] mac = (byte[])_cmd.rmac;
                                // rmac must hold at least six bytes; the sender's address is
                                // copied into it.
                                for (int i = 0; i < 6; i++) mac[i] = reply[ptr++];
                            }
                            else if (_cmd.rmac is string) throw new Exception("YET");
                            else throw new Exception("YET");
                            if (len >= 10)
                            {
                                dbg_opt0 = reply[ptr++];
                                dbg_opt1 = reply[ptr++];
                            }
                            break;
                        }
                    case TAG.MEM_READ:
                        {
                            MemRead _cmd = (MemRead)cmd;
                            if (tag != TAG.MEM_REPLY) throw new Exception("reply cmd miss matched");
                            if (_cmd.obj is Byte[])
                            {
                                int _len = ((Byte[])_cmd.obj).Length;
                                // Copies the smaller of the buffer size and the entry length, so a
                                // short reply leaves the rest of the buffer unchanged, e.g. 2 data
                                // bytes into a 4-byte buffer fill only the first two.
                                Buffer.BlockCopy(reply, ptr, (Byte[])_cmd.obj, 0, _len < len ? _len : len);
                            }
                            else if(_cmd.obj is UInt16[])
                            {
                                UInt16[] nv = (UInt16[])_cmd.obj;
                                // ptr + 2 <= c stops at the end of this entry, leaving remaining
                                // elements unchanged.
                                for (int i = 0; i < nv.Length && ptr + 2 <= c; i++)
                                    nv[i] = (UInt16)((reply[ptr++] << 8) + reply[ptr++]);
                            }
                            else if (_cmd.obj is Int32[])
                            {
                                Int32[] nv = (Int32[])_cmd.obj;
                                for (int i = 0; i < nv.Length && ptr + 4 <= c; i++)
                                    nv[i] = (Int32)((reply[ptr++] << 24) + (reply[ptr++] << 16) + (reply[ptr++] << 8) + reply[ptr++]);
                            }
                            else if (_cmd.obj is Int32) { } // a length only: the data stays in the reply
                            else throw new Exception(_cmd.obj.GetType().ToString());
                            break;
                        }
                    case TAG.MEM_WRITE:
                        {
                            // An error entry carries a two-byte big-endian error code, which is
                            // thrown as text; 0xEB gets the WRITE_PROTECTED message.
                            if (tag == TAG.MEM_ERR)
                            {
                                if (len < 2) throw new EIllegalReply("err reply too short");
                                Int32 e = (reply[ptr] << 8) | reply[ptr + 1];
                                if (e == 0xEB) throw new Exception("err reply " + e.ToString("X") + ":WRITE_PROTECTED");
                                else throw new Exception("err reply " + e.ToString("X"));
                            }
                            else if (tag != Reply.MEM_WRITE) throw new Exception("reply cmd miss matched");
                            break;
                        }
                    default: throw new Exception("unknown cmd");
                }
            }
            return 1;
        }
    }



    /// <summary>
    /// Base of the protocol exceptions: ParseA throws EIllegalReply for malformed lengths, and the
    /// task thread passes ENoResponse to the error callback on a timeout.
    /// </summary>
    public class SensorException : Exception
    {
        public SensorException(string message):base(message)
        { }
    }
    public class ESeqMissmatched : SensorException
    {
        public ESeqMissmatched(string message):base(message)
        { }
    }
    public class ENoResponse : SensorException
    {
        public ENoResponse(string message):base(message)
        { }
    }
    public class EIllegalReply : SensorException
    {
        public EIllegalReply(string message):base(message)
        { }
    }
}
