using System;
using System.Reflection;
using System.Windows.Forms;
using LMHypKernelWrp10;
using ValteTro.Model;
using Xunit;

namespace ValteTro.Tests
{
    public class TabTests
    {
        private readonly CLMKernel m_kernel = new CLMKernel();
        private readonly OBJGoogleMap m_map;
        private readonly TabPage m_page;

        public TabTests()
        {
            m_map = Host.NewMap(m_kernel);
            m_page = new TabPage();
            m_map.ShowTabElement(m_page);
        }

        private T Find<T>(string name) where T : Control
        {
            return (T)m_page.Controls.Find(name, true)[0];
        }

        // Raises a control's event as the user's key or focus change does.
        private static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });
        }

        [Fact]
        public void ANewMapGetsTheDefaultAddress()
        {
            Assert.IsType<TabGoogleMap>(m_page.Controls[0]);
            Assert.Equal("Washington DC, USA", m_map.GetInfo());
            Assert.Equal("Washington DC, USA", Find<TextBox>("Address1TextBox").Text);
            Assert.Equal("Address:", Find<Label>("Address1Label").Text);
            Assert.Equal(2, Find<ComboBox>("MapTypeDropDownList").Items.Count);
            Assert.Empty(m_kernel.UndoList);
        }

        [Fact]
        public void EnterSetsTheDestinationAndEscapeRestores()
        {
            TextBox address = Find<TextBox>("Address1TextBox");
            address.Text = "Rome, Italia";
            Raise(address, "OnKeyUp", new KeyEventArgs(Keys.Return));

            Assert.Equal("Rome, Italia", m_map.GetInfo());
            Assert.Single(m_kernel.UndoList);
            Assert.Contains("?Adresse1=Rome,_Italia&width=486px", m_map.Map.IFramePath);
            Assert.Contains("?Adresse1=Rome,_Italia&width=", m_map.Map.PreviewPath);

            address.Text = "Oslo";
            Raise(address, "OnKeyUp", new KeyEventArgs(Keys.Escape));
            Assert.Equal("Rome, Italia", address.Text);
            Assert.Equal("Rome, Italia", m_map.GetInfo());
        }

        [Fact]
        public void LeavingTheSourceBoxSetsTheSource()
        {
            Find<ComboBox>("MapTypeDropDownList").SelectedIndex = (int)MapType.Direction;
            TextBox source = Find<TextBox>("AddressDirection1TextBox");
            source.Text = "Lyon";
            Raise(source, "OnLeave", EventArgs.Empty);

            Assert.Equal("Lyon", m_map.Map.SourceLocation.Address);
            Assert.Contains("&Adresse2=Lyon&", m_map.Map.IFramePath);
            Assert.Equal(2, m_kernel.UndoList.Count);
        }

        [Fact]
        public void MapTypeShowsAndHidesTheDirectionBox()
        {
            ComboBox type = Find<ComboBox>("MapTypeDropDownList");
            GroupBox direction = Find<GroupBox>("DirectionGroupBox");
            m_map.Map.SourceLocation = new Location { Address = "Lyon" };

            type.SelectedIndex = (int)MapType.Direction;
            Assert.True(direction.Visible);
            Assert.Equal(MapType.Direction, m_map.Map.Type);

            type.SelectedIndex = (int)MapType.SimpleMap;
            Assert.False(direction.Visible);
            Assert.Null(m_map.Map.SourceLocation);
            Assert.Equal("", Find<TextBox>("AddressDirection1TextBox").Text);
        }

        [Fact]
        public void CheckBoxesSetStreetViewAndControls()
        {
            Find<CheckBox>("EnableStreetViewCheckBox").Checked = false;
            Find<CheckBox>("ShowControlsCheckBox").Checked = true;

            Assert.False(m_map.Map.EnableStreetView);
            Assert.True(m_map.Map.GenerateControls);
            Assert.Contains("&SV=False&ControlsEnabled=True&", m_map.Map.IFramePath);
        }

        [Fact]
        public void ASecondElementReusesTheTab()
        {
            OBJGoogleMap second = Host.NewMap(m_kernel);
            second.Map = new Map { DestinationLocation = new Location { Address = "Oslo" } };
            TabPage page = new TabPage();
            Control tab = m_page.Controls[0];

            second.ShowTabElement(page);

            Assert.Same(tab, page.Controls[0]);
            Assert.Equal("Oslo", ((TextBox)page.Controls.Find("Address1TextBox", true)[0]).Text);
            Assert.Empty(m_kernel.UndoList);
        }
    }
}
