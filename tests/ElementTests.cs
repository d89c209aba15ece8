using System.ComponentModel;
using System.IO;
using System.Linq;
using LMHypKernelWrp10;
using LMWebCreatorKernelRes10;
using Newtonsoft.Json;
using ValteTro.Model;
using Xunit;

namespace ValteTro.Tests
{
    public class ElementTests
    {
        private static OBJGoogleMap NewMapAt(string address, CLMKernel kernel = null)
        {
            OBJGoogleMap map = Host.NewMap(kernel ?? new CLMKernel());
            map.Map = new Map { DestinationLocation = new Location { Address = address } };
            return map;
        }

        private static string Write(System.Func<KernFileIO.KernFileIO, bool> export)
        {
            StringWriter writer = new StringWriter();
            Assert.True(export(new KernFileIO.KernFileIO(writer)));
            return writer.ToString();
        }

        [Fact]
        public void PutsAMapOnAPage()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel());
            CLMObject wrp = map.m_objectwrp;

            Assert.Equal(new[] { 486, 396 }, new[] { wrp.w, wrp.h });
            Assert.Equal("GoogleMap1", map.ObjectName);
            Assert.Equal("GoogleMap", map.GetPresetName());
            Assert.Equal("GoogleMap {", map.SetPageMarkerTag());
            Assert.Equal(0, map.WantLink());
            Assert.False(map.WantDefaultMouseEvents());
            Assert.True(map.SupportsApparition);
            Assert.NotNull(map.m_bmpThumbnail);
        }

        [Fact]
        public void MobileEditionTakesFullWidthWithMargins()
        {
            CLMObject wrp = Host.NewMap(new CLMKernel { MobileVersion = true }).m_objectwrp;

            Assert.Equal(new[] { 245, 200 }, new[] { wrp.w, wrp.h });
            Assert.Equal(new[] { 1, 1, 3, 3, 0 }, new[] { wrp.IsFullWidth, wrp.floating, wrp.margin_top, wrp.margin_bottom, wrp.margin_left });
            Assert.False(wrp.IsCanBeParent);
        }

        [Fact]
        public void StatusMessagesComeFromStrings()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel());

            foreach (string status in new[] { "ZERO_RESULTS", "OVER_QUERY_LIMIT", "REQUEST_DENIED", "INVALID_REQUEST", "ERROR_DEFAULT" })
                Assert.False(string.IsNullOrEmpty(map.GetResourceString(status)), status);
        }

        [Fact]
        public void SavesAndLoadsBack()
        {
            OBJGoogleMap map = NewMapAt("Paris, France");
            map.Map.SourceLocation = new Location { Address = "Lyon" };
            map.Map.Type = MapType.Direction;
            string[] saved = Host.Lines(Write(map.Save));

            Assert.Single(saved);
            Assert.Contains("\"IFramePath\":\"https://www.mapembed.example/fr/GoogleMapAPI/?Adresse1=Paris,_France&Adresse2=Lyon&width=486px&height=396px", saved[0]);

            OBJGoogleMap loaded = Host.NewMap(new CLMKernel());
            Assert.True(loaded.Load(Host.Reader(saved)));
            Assert.Equal(saved[0], JsonConvert.SerializeObject(loaded.Map));
        }

        [Fact]
        public void LoadsAnOldPage()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel { PageVersion = "9.0.25.3" });

            Assert.True(map.Load(Host.Reader("Berlin, Deutschland", "52.52,13.40", "52.5,13.4", "12", "True")));
            Assert.Equal("Berlin, Deutschland", map.GetInfo());
            Assert.Equal(new[] { "52.52", "13.40" }, new[] { map.Map.DestinationLocation.Latitude, map.Map.DestinationLocation.Longitude });
            Assert.Equal(new[] { "52.5", "13.4" }, new[] { map.Map.CenterPosition.Latitude, map.Map.CenterPosition.Longitude });
            Assert.Equal(12, map.Map.Zoom);
            Assert.True(map.m_directions);
        }

        [Fact]
        public void LoadsAnOldPageOfNullFields()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel { PageVersion = "9.0.20.0" });

            Assert.True(map.Load(Host.Reader("NULL", "NULL", "NULL", "NULL", "False")));
            Assert.Null(map.Map.DestinationLocation);
            Assert.Null(map.Map.CenterPosition);
            Assert.Equal(15, map.Map.Zoom);
            Assert.Equal("", map.GetInfo());
        }

        [Fact]
        public void ExportsTheIFrameWithAndWithoutFrame()
        {
            OBJGoogleMap map = NewMapAt("Paris");
            map.Map.GenerateIFramePath("en", 486, 396, false);
            int tab = 0;

            string[] plain = Host.Lines(Write(fio => map.ExportHTMLLayoutObjectPre(fio, "", "", "", "map1", ref tab)));
            Assert.Equal(4, plain.Length);
            Assert.Contains("<iframe name='map1Inner' src='" + map.Map.IFramePath + "'", plain[1]);

            string[] framed = Host.Lines(Write(fio => map.ExportHTMLLayoutObjectPre(fio, "<b>", "</b>", "", "map1", ref tab)));
            Assert.Equal(8, framed.Length);
            Assert.Equal(new[] { "<div id='map1'>", "    <b>", "  <div id='map1Inner'>" }, framed.Take(3));
            Assert.Contains("src='" + map.Map.IFramePath + "'", framed[3]);
            Assert.Equal("  </b>", framed[6]);

            Assert.StartsWith("#map1 {", Write(fio => map.ExportCSSObject(fio, "", "", "map1", 3, true, 10, 20, 486, 396)));
        }

        [Fact]
        public void ExportsTheScriptLines()
        {
            CLMKernel kernel = new CLMKernel();
            OBJGoogleMap map = NewMapAt("Paris", kernel);

            string[] desktop = Host.Lines(Write(fio => map.ExportToDHTML(fio, "map1", "'map1'")));
            Assert.Equal(new[] { "LMObjects[objindex++] = ValteTro('map1');" }, desktop.Take(1));
            Assert.Equal(2, desktop.Length);

            map.Map.GenerateControls = true;
            kernel.MobileVersion = true;
            string[] mobile = Host.Lines(Write(fio => map.ExportToDHTML(fio, "map1", "'map1'")));
            Assert.Equal(new[] { "'map1'", "BindAddressControl('map1');" }, mobile.Take(2));
            Assert.StartsWith("document.getElementById('map1').ToggleVisibleState", mobile[2]);

            string count;
            Write(fio => map.ExportDHTMLOtherScriptPre(fio, 1, fio));
            Write(fio => map.ExportDHTMLOtherScriptPre(fio, 1, fio));
            kernel.GetApplicationData("GoogleOutJS", out count);
            Assert.Equal("2", count);
            Write(fio => map.ExportDHTMLOtherScriptNext(fio, 1, fio));
            kernel.GetApplicationData("GoogleOutJS", out count);
            Assert.Equal("", count);
        }

        [Fact]
        public void CopiesIndependently()
        {
            OBJGoogleMap source = NewMapAt("Paris");
            source.m_bmpMap = new System.Drawing.Bitmap(4, 4);
            source.m_directions = true;
            OBJGoogleMap copy = Host.NewMap(new CLMKernel());

            copy.CopyFrom(source);
            source.Map.DestinationLocation.Address = "Rome";

            Assert.Equal("Paris", copy.GetInfo());
            Assert.Same(source.m_bmpMap, copy.m_bmpMap);
            Assert.True(copy.m_directions);
        }

        [Fact]
        public void AppliesAPropertyBag()
        {
            OBJGoogleMap map = NewMapAt("Paris");
            map.Map.SourceLocation = new Location { Address = "Lyon" };

            map.ApplyPropertyBag("{\"adresse1\":\"Rome\",\"adresse2\":\"Milan\",\"streetView\":false,\"controlsEnabled\":true}");
            Assert.Equal(new[] { "Rome", "Milan" }, new[] { map.Map.DestinationLocation.Address, map.Map.SourceLocation.Address });
            Assert.False(map.Map.EnableStreetView);
            Assert.True(map.Map.GenerateControls);

            map.ApplyPropertyBag("{\"adresse1\":\"Rome\",\"adresse2\":\"\",\"streetView\":\"True\",\"controlsEnabled\":\"False\"}");
            Assert.Null(map.Map.SourceLocation);
            Assert.True(map.Map.EnableStreetView);
            Assert.False(map.Map.GenerateControls);

            map.ApplyPropertyBag("{\"adresse1\":\"Rome\",\"adresse2\":\"Milan\",\"streetView\":false,\"controlsEnabled\":true}");
            Assert.Equal("Milan", map.Map.SourceLocation.Address);
            Assert.False(map.Map.EnableStreetView);
        }

        [Fact]
        public void HidesHostPropertiesFromAGrid()
        {
            object properties = Host.NewMap(new CLMKernel()).GetPropertyClass();
            PropertyDescriptorCollection shown = TypeDescriptor.GetProperties(properties, new System.Attribute[] { BrowsableAttribute.Yes });

            Assert.IsType<GoogleMapPropertyClass>(properties);
            foreach (string name in new[] { "Link", "ToolTip", "RollOver", "Event_Action" })
                Assert.Null(shown[name]);
        }

        [Fact]
        public void FillsTheHostTabs()
        {
            OBJGoogleMap map = Host.NewMap(new CLMKernel());
            UCTabOptions options = new UCTabOptions { Visible = false };
            UCTabPosition position = new UCTabPosition { Visible = false };

            map.SetTabOptions(options);
            map.SetTabPosition(position);

            Assert.Equal(new object[] { map.m_objectwrp, "GoogleMap" }, new object[] { options.Objet, options.PresetName });
            Assert.Same(map.m_objectwrp, position.Objet);
            Assert.Equal(new[] { true, true, true, false, false, true, true, true, true }, position.Flags);
            Assert.True(options.Visible && position.Visible);
        }
    }
}
