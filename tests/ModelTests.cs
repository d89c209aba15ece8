using System.Windows.Forms;
using ValteTro.Helper;
using ValteTro.Model;
using Xunit;

namespace ValteTro.Tests
{
    public class ModelTests
    {
        private const string Root = "https://www.mapembed.example/fr/GoogleMapAPI/";

        [Fact]
        public void BuildsTheMapAddresses()
        {
            Map map = new Map { DestinationLocation = new Location { Address = "rue de l'Eglise" }, SourceLocation = new Location { Address = "Gare de Lyon" } };

            map.GenerateIFramePath("fr", 600, 400, false);
            map.GeneratePreviewPath("fr", 300, 200);

            Assert.Equal(Root + "?Adresse1=rue_de_l%27Eglise&Adresse2=Gare_de_Lyon&width=600px&height=400px&SV=True&ControlsEnabled=False&AK=1&LANG=fr", map.IFramePath);
            Assert.Equal(Root + "?Adresse1=rue_de_l%27Eglise&Adresse2=Gare_de_Lyon&width=300px&height=200px&SV=True&ControlsEnabled=False&WB=True&AK=0&LANG=fr", map.PreviewPath);
        }

        [Fact]
        public void FullWidthAddressLeavesOutWidthAndMissingLocations()
        {
            Map map = new Map { EnableStreetView = false, GenerateControls = true, SourceLocation = new Location { Address = "Lyon" } };

            map.GenerateIFramePath("en", 245, 200, true);
            map.GeneratePreviewPath("en", 300, 200);

            Assert.Equal(Root + "?&Adresse2=Lyon&height=200px&SV=False&ControlsEnabled=True&AK=1&LANG=en", map.IFramePath);
            Assert.StartsWith(Root + "?&Adresse2=Lyon&width=300px&", map.PreviewPath);
        }

        [Fact]
        public void CallbackRaisesCompletedWithTheBrowser()
        {
            // The test runner's own context must stay: it pumps no window messages.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            WebBrowser browser = new WebBrowser();
            CallbackObject callback = new CallbackObject(browser);
            callback.JavascriptCompleted();

            object sender = null;
            WebBrowserDocumentCompletedEventArgs args = null;
            callback.JavascriptCompletedEvent += (s, e) => { sender = s; args = e; };
            callback.JavascriptCompleted();

            Assert.Same(browser, sender);
            Assert.Equal(browser.Url, args.Url);
        }
    }
}
