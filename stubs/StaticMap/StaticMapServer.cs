/*
 * Stand-in for the static-map web server, which no machine here reaches. Listens on 127.0.0.1 at
 * the port its argument gives (8089 by default) and is reached as an HTTP proxy (http_proxy), so
 * each request line holds the absolute URL. Answers each request with a plain PNG of the size that
 * its size=WxH asks for, and prints the URL it got.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace StaticMap
{
    public static class StaticMapServer
    {
        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 8089);
            listener.Start();
            while (true)
            {
                try { Answer(listener.AcceptTcpClient()); }
                catch (IOException ex) { Console.Error.WriteLine(ex.Message); }
            }
        }

        public static void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string url = reader.ReadLine().Split(' ')[1];
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                Console.WriteLine(url);

                string[] size = HttpUtility.ParseQueryString(new Uri(url).Query)["size"].Split('x');
                byte[] png;
                using (Bitmap bmp = new Bitmap(int.Parse(size[0]), int.Parse(size[1])))
                using (MemoryStream data = new MemoryStream())
                {
                    using (Graphics graf = Graphics.FromImage(bmp)) graf.Clear(Color.FromArgb(170, 211, 223));
                    bmp.Save(data, ImageFormat.Png);
                    png = data.ToArray();
                }
                byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + png.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(header, 0, header.Length);
                stream.Write(png, 0, png.Length);
            }
        }
    }
}
