/*
 * Plays the host program (a web-page designer) with the stand-in kernel: one page, one map
 * element. The window shows the element's settings tab, the host's option and position tabs and a
 * canvas of the element's size; Save writes the page file and the exported page.
 * Usage: Example.exe PAGEFILE [mobile]
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LMHypKernelWrp10;
using LMHypPageWRP10;
using LMWebCreatorKernelRes10;
using ValteTro;

namespace Example
{
    public class HostForm : Form
    {
        private readonly string m_pagefile;
        private readonly CLMKernel m_kernel = new CLMKernel();
        private readonly OBJGoogleMap m_map = new OBJGoogleMap();
        private readonly CLMObject m_objectwrp;
        private readonly Panel m_canvas = new Panel { Left = 430, Top = 10, BorderStyle = BorderStyle.FixedSingle };
        private readonly TabPage m_element = new TabPage("Map");

        public HostForm(string pagefile, bool mobile)
        {
            m_pagefile = pagefile;
            m_kernel.MobileVersion = mobile;
            m_kernel.PageFilename = pagefile;
            m_kernel.Objects[CLMKernel.PageObjectName] = new CLMPage { WebResLang = "en" };
            m_objectwrp = new CLMObject(m_kernel, "GoogleMap1", "ValteTro", m_map);
            m_map.Init(m_objectwrp);
            m_map.GetDefaultWH(ref m_objectwrp.w, ref m_objectwrp.h);

            ClientSize = new Size(450 + m_objectwrp.w, Math.Max(560, 60 + m_objectwrp.h));
            m_canvas.ClientSize = new Size(m_objectwrp.w, m_objectwrp.h);
            m_canvas.Paint += (s, e) => m_map.Draw(e.Graphics, 0, 0, m_objectwrp.w, m_objectwrp.h);
            m_objectwrp.Invalidated += (s, e) => { m_canvas.Invalidate(); Text = m_map.GetInfo(); };
            Button save = new Button { Text = "Save", Left = 430, Top = m_canvas.Bottom + 10 };
            save.Click += (s, e) => Save();
            Controls.AddRange(new Control[] { NewTabs(), m_canvas, save });
        }

        private TabControl NewTabs()
        {
            TabControl tabs = new TabControl { Left = 10, Top = 10, Width = 410, Height = 540 };
            TabPage options = new TabPage("Options"), position = new TabPage("Position");
            tabs.TabPages.AddRange(new[] { m_element, options, position });
            UCTabOptions optionsTab = new UCTabOptions { Visible = false };
            UCTabPosition positionTab = new UCTabPosition { Visible = false };
            options.Controls.Add(optionsTab);
            position.Controls.Add(positionTab);
            m_map.SetTabOptions(optionsTab);
            m_map.SetTabPosition(positionTab);
            return tabs;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (File.Exists(m_pagefile)) LoadPage();
            m_map.ShowTabElement(m_element);
            Text = m_map.GetInfo();
        }

        private void LoadPage()
        {
            using (StreamReader reader = new StreamReader(m_pagefile))
            {
                m_kernel.PageVersion = reader.ReadLine();
                m_map.Load(new KernFileIO.KernFileIO(reader));
                m_kernel.PageVersion = CLMKernel.ApplicationVersion;
            }
        }

        private void Save()
        {
            using (StreamWriter writer = new StreamWriter(m_pagefile))
            {
                writer.WriteLine(CLMKernel.ApplicationVersion);
                m_map.Save(new KernFileIO.KernFileIO(writer));
            }
            using (StreamWriter writer = new StreamWriter(m_pagefile + ".html"))
            {
                KernFileIO.KernFileIO fio = new KernFileIO.KernFileIO(writer);
                int tab = 0;
                m_map.ExportDHTMLOtherScriptPre(fio, 1, fio);
                writer.WriteLine("<html><head><style>");
                m_map.ExportCSSObject(fio, "", "", "GoogleMap1", 1, true, 0, 0, m_objectwrp.w, m_objectwrp.h);
                writer.WriteLine("</style></head><body>");
                m_map.ExportHTMLLayoutObjectPre(fio, "", "", "", "GoogleMap1", ref tab);
                writer.WriteLine("<script>");
                m_map.ExportToDHTML(fio, "GoogleMap1", "'GoogleMap1'");
                m_map.ExportDHTMLOtherScriptNext(fio, 1, fio);
                writer.WriteLine("</script></body></html>");
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new HostForm(args[0], args.Length > 1 && args[1] == "mobile"));
        }
    }
}
