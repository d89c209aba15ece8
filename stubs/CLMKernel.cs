/*
 * Stand-in for the host's LMHypKernelWrp10 wrappers: the kernel's services, the wrapper of one
 * element and the link type. Only what ValteTro calls, and what the example needs to play the host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using KernelManageObject;

namespace LMHypKernelWrp10
{
    public class CLMKernel
    {
        public const string ApplicationVersion = "9.1.0.0";
        public const string PageObjectName = "Page1";

        public bool MobileVersion;
        public string PageVersion = ApplicationVersion;
        public string PageFilename = "";
        public Dictionary<string, object> Objects = new Dictionary<string, object>();
        public List<object> UndoList = new List<object>();
        private Dictionary<string, string> m_applicationData = new Dictionary<string, string>();

        public bool isjQueryMobileVersion() { return MobileVersion; }

        public double GetCurPageVersion() { return VersionStringToDouble(PageVersion); }

        // a.b.c.d as one number that orders versions, each part below 1000.
        public double VersionStringToDouble(string version)
        {
            return version.Split('.').Aggregate(0.0, (total, part) => total * 1000 + double.Parse(part, CultureInfo.InvariantCulture));
        }

        public void GetAppliactionLanguage(out string language)
        {
            language = CultureInfo.CurrentCulture.Name;
            if (language == "") language = "en-US";
        }

        public void GetApplicationData(string name, out string value) { m_applicationData.TryGetValue(name, out value); }

        public void SetApplicationData(string name, string value) { m_applicationData[name] = value; }

        public string GetPageObjectName() { return PageObjectName; }

        public void GetObjectFromName(string name, out object obj) { Objects.TryGetValue(name, out obj); }

        public string SetupjQTempDir() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "jQTemp")).FullName; }

        public string GetCurrentPageFilename() { return PageFilename; }

        // The host refreshes that element: a new map image, then a repaint.
        public void ReflectPropertyChange(string name)
        {
            CLMObject objet = (CLMObject)Objects[name];
            objet.ManageObject.ReGenerate();
            objet.Invalidate();
        }

        public void PushUndoModifyObject(ref object objet, bool group) { UndoList.Add(objet); }
    }

    public class CLMObject
    {
        public string objectname;
        public string dllname;
        public int w;
        public int h;
        public int floating;
        public int margin_top;
        public int margin_bottom;
        public int margin_left;
        public int margin_right;
        public int IsFullWidth;
        public bool IsCanBeParent = true;
        public CLMManageObject ManageObject;
        private CLMKernel m_kernel;

        // Tells the host to repaint the element.
        public event EventHandler Invalidated;

        public CLMObject(CLMKernel kernel, string name, string dll, CLMManageObject manageObject)
        {
            m_kernel = kernel;
            objectname = name;
            dllname = dll;
            ManageObject = manageObject;
            kernel.Objects[name] = this;
        }

        public void GetKernel(out object kernel) { kernel = m_kernel; }

        public void Invalidate()
        {
            if (Invalidated != null) Invalidated(this, EventArgs.Empty);
        }
    }

    public class CLink
    {
    }
}

namespace LMHypPageWRP10
{
    public class CLMPage
    {
        public string WebResLang;
    }
}
