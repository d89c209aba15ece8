using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LMHypKernelWrp10;
using StaticMap;
using Xunit;

namespace ValteTro.Tests
{
    public class MapImageTests
    {
        private static Color CentreAfterDraw(OBJGoogleMap map)
        {
            using (Bitmap canvas = new Bitmap(map.m_objectwrp.w, map.m_objectwrp.h))
            {
                using (Graphics graf = Graphics.FromImage(canvas))
                {
                    graf.Clear(Color.White);
                    map.Draw(graf, 0, 0, canvas.Width, canvas.Height);
                }
                return canvas.GetPixel(canvas.Width / 2, 5);
            }
        }

        private static void WaitForTheWorker(OBJGoogleMap map)
        {
            map.ReGenerate();
            for (int i = 0; i < 200 && map.bgWorkerGetMapShot.IsBusy; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void ReGenerateFetchesTheImageThatDrawPaints()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel());
            map.Map = new Model.Map();
            Color placeholder = CentreAfterDraw(map);
            int invalidated = 0;
            map.m_objectwrp.Invalidated += (s, e) => invalidated++;

            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            new Thread(() => { try { StaticMapServer.Answer(server.AcceptTcpClient()); } catch (SocketException) { } }) { IsBackground = true }.Start();
            IWebProxy noServer = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            try
            {
                WaitForTheWorker(map);
            }
            finally
            {
                WebRequest.DefaultWebProxy = noServer;
                server.Stop();
            }

            Assert.Equal(new Size(486, 396), map.m_bmpMap.Size);
            Assert.Equal(1, map.m_downloads);
            Assert.Equal(1, invalidated);
            Assert.NotEqual(placeholder, CentreAfterDraw(map));
            Assert.Equal(map.m_bmpMap.GetPixel(243, 5), CentreAfterDraw(map));
        }

        [Fact]
        public void WithoutAServerThePlaceholderStays()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel());
            map.Map = new Model.Map();

            WaitForTheWorker(map);

            Assert.Null(map.m_bmpMap);
            Assert.Equal(Color.FromArgb(255, 185, 185, 185), CentreAfterDraw(map));
        }
    }
}
