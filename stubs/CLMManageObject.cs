/*
 * Stand-in for the host's KernelManageObject.CLMManageObject, the base class of the elements the
 * host loads. Only the members that ValteTro overrides or calls, and the public property-bag call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LitJson;

namespace KernelManageObject
{
    public abstract class CLMManageObject
    {
        protected object m_privateobjectwrp;

        // One settings tab per element DLL, shared by its elements.
        protected static object m_tabelems = new Dictionary<string, object>();

        public bool SupportsApparition { get; set; }

        public abstract void Init(object objet);
        public abstract string ObjectName { get; }
        public abstract int WantLink();
        public abstract bool WantDefaultMouseEvents();
        public abstract bool Load(KernFileIO.KernFileIO fio);
        public abstract bool Save(KernFileIO.KernFileIO fio);
        public abstract string SetPageMarkerTag();
        public abstract void Draw(Graphics graf, int xi, int yi, int wi, int hi);
        public abstract void DrawThumbnail(Graphics graf, int wi, int hi);
        public abstract bool ExportDHTMLOtherScriptPre(KernFileIO.KernFileIO fio, int zindex, KernFileIO.KernFileIO fiojs);
        public abstract bool ExportDHTMLOtherScriptNext(KernFileIO.KernFileIO fio, int zindex, KernFileIO.KernFileIO fiojs);
        public abstract bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab);
        public abstract bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam);
        public abstract string GetPresetName();
        public abstract void ReGenerate();
        public abstract object GetPropertyClass();
        public abstract string GetInfo();
        public abstract void ShowTabElement(TabPage tab);
        public abstract void SetTabOptions(object tab);
        public abstract void SetTabPosition(object tab);
        public abstract void CopyFrom(CLMManageObject obj);
        public abstract void GetDefaultWH(ref int w, ref int h);

        // Writes the element's CSS rule.
        public virtual bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h)
        {
            fio.WriteString("#" + userid + " { position:absolute; left:" + x + "px; top:" + y + "px; width:" + w + "px; height:" + h + "px; z-index:" + zindex + "; visibility:" + (visible ? "visible" : "hidden") + "; " + strCSSObj + strCSSFrame + " }");
            return true;
        }

        protected virtual void ApplyPropertyBagToObject(ref JsonData jsonDataContent)
        {
        }

        // The host's public call: a property bag as JSON text.
        public void ApplyPropertyBag(string propertyBag)
        {
            JsonData data = JsonMapper.ToObject(propertyBag);
            ApplyPropertyBagToObject(ref data);
        }
    }
}
