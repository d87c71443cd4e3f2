// Stand-in for a sensor (a device that is not rebuilt here): answers UDP port 5011 and HTTP port 80.
// Usage: SensorStub.exe IP MAC PRODUCT VERSION DESCRIPTION DISPLAY, e.g.
//   SensorStub.exe 10.77.0.2 FC:F1:CD:00:00:02 OD5k 300b "line A" "+012.345 mm"
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using OD5000Cli;

static class SensorStub
{
    static byte[] mem = new byte[0x10000], upd = new byte[0], mac;
    static Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    static string sett, ipText;
    static Encoding latin1 = Encoding.GetEncoding(28591);

    static void Main(string[] a)
    {
        var ip = IPAddress.Parse(a[0]);
        ipText = a[0];
        mac = Array.ConvertAll(a[1].Split(':'), h => Convert.ToByte(h, 16));
        var p = Encoding.ASCII.GetBytes(a[2]);
        Put(SHM.PRODUCT_CODE, p, Math.Min(p.Length, SHM.SENSOR_VERSION - SHM.PRODUCT_CODE));
        var v = Regex.Match(a[3], @"^(\d+)(.*)$");
        PutInt(SHM.SENSOR_VERSION, int.Parse(v.Groups[1].Value));
        Put(SHM.APP_VER, Encoding.ASCII.GetBytes(v.Groups[2].Value), 4);
        Put(SHM.IP_SET, ip.GetAddressBytes(), 4);
        Put(SHM.MAC_BASE, mac, 6);
        Put(SHM.NETMASK, new byte[] { 255, 255, 255, 0 }, 4);
        mem[SHM.DESCRIPTION_CP] = 65001 >> 8;
        mem[SHM.DESCRIPTION_CP + 1] = 65001 & 0xFF;
        Put(SHM.DESCRIPTION, Encoding.UTF8.GetBytes(a[4]), 30);
        Put(SHM.DISPLAY_TEXT, Encoding.UTF8.GetBytes(a[5]), 32);

        var bc = ip.GetAddressBytes();
        bc[3] = 255;
        Socket own = null;
        foreach (var addr in new[] { ip, IPAddress.Broadcast, new IPAddress(bc) })
        {
            var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            s.Bind(new IPEndPoint(addr, 5011));
            if (own == null) own = s;
            new Thread(() =>
            {
                var buf = new byte[2048];
                while (true)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n = s.ReceiveFrom(buf, ref from);
                    byte[] r;
                    lock (mem) r = Handle(buf, n);
                    if (r != null) own.SendTo(r, from);
                }
            }).Start();
        }
        var web = new TcpListener(ip, 80);
        web.Start();
        Log("listening");
        while (true)
            try { using (var c = web.AcceptTcpClient()) Http(c); }
            catch (Exception e) { Log("http " + e.Message); }
    }

    static void Log(string m)
    {
        lock (files) { Console.WriteLine(ipText + " " + m); Console.Out.Flush(); }
    }

    static void Put(int addr, byte[] b, int max) { Buffer.BlockCopy(b, 0, mem, addr, Math.Min(b.Length, max)); }
    static void PutInt(int addr, int v) { Put(addr, new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 4); }
    static int Be(byte[] b, int i, int n) { int v = 0; while (n-- > 0) v = v << 8 | b[i++]; return v; }
    static string Ip(int addr) { return string.Join(".", mem[addr], mem[addr + 1], mem[addr + 2], mem[addr + 3]); }
    static string Str(int addr, int len) { return Encoding.UTF8.GetString(mem, addr, len).TrimEnd('\0'); }

    // Low addresses are the memory map; UPDATE_ADDR and up are the update file, grown by writes.
    static byte[] Area(int addr, int grow, out int off)
    {
        if (addr < SHM.UPDATE_ADDR) { off = addr; return mem; }
        off = addr - SHM.UPDATE_ADDR;
        if (off + grow > upd.Length && off + grow < 1 << 24) Array.Resize(ref upd, off + grow);
        return upd;
    }

    static void Item(MemoryStream r, int tag, byte[] b, int i, int len)
    {
        r.WriteByte((byte)(tag | len >> 8));
        r.WriteByte((byte)len);
        r.Write(b, i, len);
    }

    static byte[] Handle(byte[] q, int n)
    {
        if (n < 2 || (q[0] & 0x80) != 0) return null;
        var r = new MemoryStream();
        try
        {
            for (int p = 0; p < n; )
            {
                int tag = q[p];
                if (tag == 0x10) { p += 7; continue; } // REPLY_TO: no length byte
                int s = p + 2;
                p = s + q[p + 1];
                if (p > n) return null;
                if (tag == 0x20) Item(r, 0xA0, q, s, 4);
                else if (tag == 0x28)
                {
                    bool all = true, me = true;
                    for (int i = 0; i < 6; i++) { all &= q[s + 2 + i] == 0xFF; me &= q[s + 2 + i] == mac[i]; }
                    if (!all && !me) return null;
                    var h = new byte[10];
                    Buffer.BlockCopy(q, s, h, 0, 2);
                    Buffer.BlockCopy(mac, 0, h, 2, 6);
                    h[9] = 1;
                    Item(r, 0xA8, h, 0, 10);
                }
                else if (tag == 0x30)
                {
                    int len = Be(q, s + 4, 2), off;
                    var src = Area(Be(q, s, 4), 0, out off);
                    var d = new byte[len];
                    if (off >= 0 && off < src.Length) Buffer.BlockCopy(src, off, d, 0, Math.Min(len, src.Length - off));
                    Item(r, 0xB0, d, 0, len);
                }
                else if (tag == 0x40)
                {
                    int addr = Be(q, s, 4), len = Be(q, s + 4, 2), off;
                    if ((p += 2 + len) > n) return null;
                    var dst = Area(addr, len, out off);
                    if (off >= 0 && off + len <= dst.Length) Buffer.BlockCopy(q, s + 6, dst, off, len);
                    Item(r, 0xC0, q, s, 4);
                    if (addr == SHM.HIGHLIGHT) Log("write " + addr + " " + Be(q, s + 6, len) + " blink");
                    if (addr == SHM.APP_EXEC && len == 4) Exec(Be(q, s + 6, 4));
                }
                else return null;
            }
        }
        catch (Exception e) { Log("bad request: " + e.Message); return null; }
        return r.ToArray();
    }

    static void Exec(int c)
    {
        int z = Array.IndexOf(mem, (byte)0, SHM.EXEC_FILENAME);
        string name = Encoding.ASCII.GetString(mem, SHM.EXEC_FILENAME, z - SHM.EXEC_FILENAME), m = "exec " + c;
        if (c == 1000) upd = new byte[0];
        else if (c == 1001) m = "update " + upd.Length + " bytes";
        else if (c == 1010)
        {
            if (name == "/tmp/od5000shm") { upd = new byte[4096]; Buffer.BlockCopy(mem, 0, upd, 0, 4096); }
            else if (!files.TryGetValue(name, out upd)) upd = new byte[0];
            upd = (byte[])upd.Clone();
            PutInt(SHM.EXEC_FILESIZE, upd.Length);
            m += " read " + name + " " + upd.Length + " bytes";
        }
        else if (c == 1011 || c == 1012)
        {
            string path = name.Split('?')[0], o = "";
            if (path.EndsWith("sett.cgi"))
                o = "HTTP/1.0 200 OK\r\nContent-Type: application/json\r\n\r\n" + (sett ?? "{\"description\":\"" + Json(Str(SHM.DESCRIPTION, 30)) + "\",\"display\":\"" + Json(Str(SHM.DISPLAY_TEXT, 32)) + "\"}");
            else if (c == 1012 && path.EndsWith("unknown.cgi"))
            {
                sett = Encoding.UTF8.GetString(upd);
                o = "HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\n\r\n";
            }
            files[name] = Encoding.UTF8.GetBytes(o);
            m += " cgi " + name + " " + files[name].Length + " bytes";
        }
        else if (c == 2002) m += " ip " + Ip(SHM.IP_SET) + " mask " + Ip(SHM.NETMASK) + " gw " + Ip(SHM.GATEWAY);
        Log(m);
    }

    static string Json(string s) { return s.Replace("\\", "\\\\").Replace("\"", "\\\""); }

    static void Http(TcpClient c)
    {
        c.ReceiveTimeout = 5000;
        var st = c.GetStream();
        var h = new StringBuilder();
        while (!h.ToString().EndsWith("\r\n\r\n"))
        {
            int b = st.ReadByte();
            if (b < 0) return;
            h.Append((char)b);
        }
        string head = h.ToString(), type = "text/plain", text = "not found", status = "404 Not Found";
        if (Regex.IsMatch(head, @"^Expect:\s*100-continue", RegexOptions.IgnoreCase | RegexOptions.Multiline))
            st.Write(latin1.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
        var cl = Regex.Match(head, @"^Content-Length:\s*(\d+)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        var body = new byte[cl.Success ? int.Parse(cl.Groups[1].Value) : 0];
        for (int got = 0, k; got < body.Length; got += k)
            if ((k = st.Read(body, got, body.Length - got)) <= 0) return;
        if (head.StartsWith("GET / "))
        {
            status = "200 OK";
            type = "text/html";
            lock (mem) text = "<html><body><h1>" + Encoding.ASCII.GetString(mem, SHM.PRODUCT_CODE, 4) + " " + ipText + "</h1><p>"
                + WebUtility.HtmlEncode(Str(SHM.DESCRIPTION, 30)) + "</p></body></html>";
        }
        else if (head.StartsWith("POST /cgi-bin/update.cgi "))
        {
            string b = latin1.GetString(body), bound = b.Substring(0, b.IndexOf("\r\n"));
            int s = b.IndexOf("\r\n\r\n") + 4, e = b.IndexOf("\r\n" + bound, s);
            status = "200 OK";
            string fn = Regex.Match(b, "filename=\"([^\"]*)\"").Groups[1].Value;
            text = "received " + Encoding.UTF8.GetString(latin1.GetBytes(fn)) + " " + (e - s) + " bytes";
            Log("http " + text);
        }
        var o = Encoding.UTF8.GetBytes(text);
        var hd = latin1.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + o.Length + "\r\nConnection: close\r\n\r\n");
        st.Write(hd, 0, hd.Length);
        st.Write(o, 0, o.Length);
    }
}
