using System.IO;
using System.Net;
using System.Windows.Forms;
using LMHypKernelWrp10;

namespace ValteTro.Tests
{
    // Joins an element to the stand-in host the way the host does.
    static class Host
    {
        static Host()
        {
            // No static map server answers unless a test starts one.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 9);
            // The test runner's own context must stay: it pumps no window messages.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public static OBJGoogleMap NewMap(CLMKernel kernel)
        {
            OBJGoogleMap map = new OBJGoogleMap();
            CLMObject wrp = new CLMObject(kernel, "GoogleMap1", "ValteTro", map);
            map.Init(wrp);
            map.GetDefaultWH(ref wrp.w, ref wrp.h);
            return map;
        }

        public static string[] Lines(string text)
        {
            return text.TrimEnd().Split('\n');
        }

        public static KernFileIO.KernFileIO Reader(params string[] lines)
        {
            return new KernFileIO.KernFileIO(new StringReader(string.Join("\n", lines)));
        }
    }
}
