/*
 * Places a Google map object on a page in the editor. Its settings live in a Map model, which is
 * saved as JSON; pages at or below a threshold version are instead read from a line-by-line
 * format. The editor preview is a static map image fetched off the UI thread, and export writes
 * HTML that embeds the map in an iframe plus script that registers the object. Init must run
 * first, because it sets up the kernel, property class, thumbnail and background worker that the
 * other methods rely on. Load and ReGenerate start the worker, whose completion handler swaps in
 * the new bitmap and invalidates the object. Until a download succeeds, Draw shows the thumbnail
 * over a shaded frame.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using KernelManageObject;

using LitJson;

using System.Windows.Forms;
using KernFileIO;
using System.Linq;
using LMHypKernelWrp10;
using Newtonsoft.Json;

using System.IO;

using ValteTro.Model;
using System.ComponentModel;

using System.Drawing;
using Microsoft.VisualBasic;

namespace ValteTro
{
    public class OBJGoogleMap : CLMManageObject
    {
        /// <summary>
        /// Downloaded preview image, or null before any download succeeds. Load resets it to null
        /// so Draw falls back to the thumbnail, and the completion handlers dispose the old bitmap
        /// before replacing it.
        /// </summary>
        public Bitmap m_bmpMap = null;

        /// <summary>
        /// Counts successful downloads; both completion handlers increment it once a result
        /// arrives.
        /// </summary>
        public int m_downloads = 0;

        private CLMKernel m_kernel;
        public Bitmap m_bmpThumbnail;

        /// <summary>
        /// Set by GenerateImage to a path in the temp directory named after the page file and the
        /// object.
        /// </summary>
        protected string m_draw_htmlfilename;

        public GoogleMapPropertyClass m_netcomclass;

        private System.Resources.ResourceManager m_resourceManager;

		/// <summary>
		/// Directions flag read from the old format; a failed bool.TryParse leaves it false.
		/// </summary>
		public bool m_directions = false;

		public Model.Map Map {get; set;}

		/// <summary>
		/// Fetches the preview; ReGenerate starts it only when it is idle.
		/// </summary>
		public BackgroundWorker bgWorkerGetMapShot;

        public override void Init(object objet)
        {
            m_resourceManager = new System.Resources.ResourceManager("ValteTro.strings", this.GetType().Assembly);

            // Must be assigned before any use of m_objectwrp, which is just a cast of this field.
            m_privateobjectwrp = objet;
			// GetKernel returns the kernel as an object through its out parameter, so it is cast
			// back to CLMKernel afterwards.
			object kernel = m_kernel;
			m_objectwrp.GetKernel(out kernel);
			m_kernel = (CLMKernel)kernel;

			m_netcomclass = new GoogleMapPropertyClass(m_objectwrp, this);

            m_bmpThumbnail = m_resourceManager.GetObject("ImageThumbnail") as System.Drawing.Bitmap;

            SupportsApparition = true;

			bgWorkerGetMapShot = new BackgroundWorker();
			bgWorkerGetMapShot.DoWork += new DoWorkEventHandler(bgWorkerGetMapShot_DoWork);
			bgWorkerGetMapShot.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorkerGetMapShot_RunWorkerCompleted);

			// In jQuery Mobile pages the map cannot contain other objects, floats, spans the full
			// width and keeps 3-pixel top and bottom margins.
			if (m_kernel.isjQueryMobileVersion())
			{
				m_objectwrp.IsCanBeParent = false;
				m_objectwrp.floating = 1;

				m_objectwrp.margin_top = 3;
				m_objectwrp.margin_bottom = 3;
				m_objectwrp.margin_left = 0;
				m_objectwrp.margin_right = 0;
				m_objectwrp.IsFullWidth = 1;
			}
        }

        public override string ObjectName
        {
            get
            {
                if (m_objectwrp == null) return "";
                return m_objectwrp.objectname;
            }
        }

        public CLMObject m_objectwrp
        {
            get
            {
                // Evaluates to null when the wrapped object is not a CLMObject.
                return this.m_privateobjectwrp as CLMObject;
            }
        }

        public override int WantLink()
        {
            return 0;
        }

        public override Boolean WantDefaultMouseEvents()
        {
            return false;
        }

        public override bool Load(KernFileIO.KernFileIO fio)
        {
            try
            {
            	string mapSettings = "";

                // Older pages store five strings in order: destination address, destination
                // "lat,lng", center "lat,lng", zoom and directions flag, with "NULL" marking an
                // absent value. Newer pages store one JSON string. Any exception makes Load return
                // false.
                if (m_kernel.GetCurPageVersion() <= m_kernel.VersionStringToDouble("9.0.25.3"))
                {
                    Map = new ValteTro.Model.Map();

                    fio.LoadStringW(ref mapSettings);
                    if (mapSettings != "NULL")
                    {
                        Map.DestinationLocation = new Location() {Address = mapSettings};
                    }

                    mapSettings = "";
                    fio.LoadStringW(ref mapSettings);

                    // Coordinates here

                    mapSettings = mapSettings != "NULL" ? mapSettings : "";

                    // Coordinates are applied only when an address was read. For example
                    // "48.85,2.35" becomes latitude "48.85" and longitude "2.35", and the map type
                    // becomes SimpleMap.
                    if (Map.DestinationLocation != null && !string.IsNullOrEmpty(mapSettings))
                    {
                        Map.DestinationLocation.Latitude = mapSettings.Split(',')[0];
                        Map.DestinationLocation.Longitude = mapSettings.Split(',')[1];

                        Map.Type = ValteTro.Model.MapType.SimpleMap;
                    }

                    mapSettings = "";
                    fio.LoadStringW(ref mapSettings);

                    Map.CenterPosition = mapSettings != "NULL" ? new ValteTro.Model.Position() {Latitude = mapSettings.Split(',')[0], Longitude = mapSettings.Split(',')[1]} : null;

                    mapSettings = "";
                    fio.LoadStringW(ref mapSettings);

                    // A "NULL" zoom keeps the Map's own default.
                    Map.Zoom = mapSettings != "NULL" ? int.Parse(mapSettings) : Map.Zoom;

                    fio.LoadStringW(ref mapSettings);

                    bool.TryParse(mapSettings, out m_directions);
                }
                else
                {
                    fio.LoadStringW(ref mapSettings);

                    Map = JsonConvert.DeserializeObject<ValteTro.Model.Map>(mapSettings);
                }

                // Clearing the preview and calling ReGenerate makes Draw show the thumbnail until
                // the new image for the loaded settings arrives.
                m_bmpMap = null;

                ReGenerate();

                return true;
            }
            catch
            {
    	        return false;
            }
        }

        public override string SetPageMarkerTag() {
            return "GoogleMap {";
        }

        public override bool Save(KernFileIO.KernFileIO fio)
        {
            // The iframe URL is built once, from the language prefix before the first '-' (for
            // example "fr-FR" gives "fr"), the object size, and full width in mobile mode.
            if(Map.IFramePath == null)
            {
                string language;
                m_kernel.GetAppliactionLanguage(out language);
                string[] splittedLanguage = language.Split('-');
                Map.GenerateIFramePath(splittedLanguage[0], m_objectwrp.w, m_objectwrp.h, m_kernel.isjQueryMobileVersion() && m_objectwrp.IsFullWidth == 1);
            }

            // Save always writes JSON, so a page loaded in the old format is saved in the new one.
            string serializedDataObject = JsonConvert.SerializeObject(Map);
            fio.WriteString(serializedDataObject);

            return true;
        }
        
        
        public override void Draw(Graphics graf, int xi, int yi, int wi, int hi)
        {
            int dx=0;
            int dy=0;

			if (m_bmpMap == null)
			{
				// The image is centred in the object. (486 - 101) / 2.0 + 0.5 = 193.0 gives 193,
				// while (486 - 100) / 2.0 + 0.5 = 193.5, which Convert.ToInt32 rounds to the even
				// value 194.
				dx = Convert.ToInt32((m_objectwrp.w - m_bmpThumbnail.Width) / 2.0 + 0.5);
				dy = Convert.ToInt32((m_objectwrp.h - m_bmpThumbnail.Height) / 2.0 + 0.5);
				// The placeholder is a translucent black shade with a one-pixel border;
				// subtracting 1 from the border size keeps the right and bottom edges inside the
				// area.
				using (SolidBrush shade = new SolidBrush(System.Drawing.Color.FromArgb(70, 0, 0, 0)))
					graf.FillRectangle(shade, xi, yi, wi, hi);
				graf.DrawRectangle(Pens.Black, xi, yi, wi - 1, hi - 1);

				graf.DrawImage(m_bmpThumbnail, xi + dx, yi + dy);
			}
			else
			{
				dx = Convert.ToInt32((m_objectwrp.w - m_bmpMap.Width) / 2.0 + 0.5);
				dy = Convert.ToInt32((m_objectwrp.h - m_bmpMap.Height) / 2.0 + 0.5);
				graf.DrawImage(m_bmpMap, xi + dx, yi + dy);
			}
   }
        

        public override void DrawThumbnail(System.Drawing.Graphics graf, int wi, int hi)
        {
            // The thumbnail is stretched to the requested size rather than centred.
            graf.DrawImage(m_bmpThumbnail, 0, 0, wi, hi);
        }


        public override bool ExportDHTMLOtherScriptPre(KernFileIO.KernFileIO fio, int zindex, KernFileIO.KernFileIO fiojs)
        {
            // Keeps a page-wide counter under "GoogleOutJS", stored as a string. A missing or
            // empty value counts as 0, so "2" becomes "3". Nothing is written to fio.
            string param;
            m_kernel.GetApplicationData("GoogleOutJS", out param);
            int count = 0;
            if (!string.IsNullOrEmpty(param))
                count = Convert.ToInt32(param);
            count++;
            m_kernel.SetApplicationData("GoogleOutJS", Convert.ToString(count));
            return true;
        }

        public override bool ExportDHTMLOtherScriptNext(KernFileIO.KernFileIO fio, int zindex, KernFileIO.KernFileIO fiojs)
        {
            // Resets the shared counter to empty, which the pre-export step reads as 0.
            m_kernel.SetApplicationData("GoogleOutJS", "");
            return true;
        }

    

        public override bool ExportCSSObject(KernFileIO.KernFileIO fio, string strCSSObj, string strCSSFrame, string userid, int zindex, bool visible, int x, int y, int w, int h)
        {
            base.ExportCSSObject(fio, strCSSObj, strCSSFrame, userid, zindex, visible, x, y, w, h);

            return true;
        }

        public override bool ExportHTMLLayoutObjectPre(KernFileIO.KernFileIO fio, string strFrameStart, string strFrameEnd, string alt, string userid, ref int tab)
        {
            string lang = GetLanguageCode().ToUpper();
            string url = Map.IFramePath;

            // With frame markup, the iframe sits in an inner div named after userid plus "Inner",
            // and the frame start and end strings surround it. Without it, one div holds the
            // iframe. Either way the iframe fills 100% of its container.
            if (strFrameStart.Count() > 0)
            {
                fio.WriteString("<div id='" + userid + "'>");
                fio.WriteString("    " + strFrameStart);
                fio.WriteString("  <div id='" + userid + "Inner'>");
                fio.WriteString("    <iframe name='" + userid + "Inner' src='" + url + "' width='100%' height='100%' frameborder=0 scrolling=no >");
                fio.WriteString("    </iframe>");
                fio.WriteString("  </div>");
                fio.WriteString("  " + strFrameEnd);
                fio.WriteString("</div>");
            }
            else
            {
                fio.WriteString("<div id='" + userid + "'>");
                fio.WriteString("  <iframe name='" + userid + "Inner' src='" + url + "' width='100%' height='100%' frameborder=0 scrolling=no >");
                fio.WriteString("  </iframe>");
                fio.WriteString("</div>");
            }
            return true;
        }

        public override bool ExportToDHTML(KernFileIO.KernFileIO fio, string userid, string strBaseParam)
        {
            // Mobile pages get the base parameters as written; other pages register the object in
            // the LMObjects array.
            if (m_kernel.isjQueryMobileVersion())
                fio.WriteString(strBaseParam);
            else
            {
                fio.WriteString("LMObjects[objindex++] = ValteTro(" + strBaseParam + ");");
            }


            if (Map.GenerateControls)
                fio.WriteString(string.Format("BindAddressControl('{0}');", userid));

            // After toggling visibility, the map element's Google Maps "resize" event is
            // triggered.
            fio.WriteString("document.getElementById('" + userid + "').ToggleVisibleState = function(e){ToggleElementVisibleState.call(this, e);google.maps.event.trigger(document.getElementById('" + userid + "'), \"resize\");};");

            return true;
        }

        public string GetResourceString(string stringName)
        {
            return m_resourceManager.GetString(stringName);
        }

        public string GetLanguageCode()
        {
            object p;
            // The page's WebResLang is used when the named page object is a CLMPage. Otherwise the
            // application language's prefix before '-' is used.
            m_kernel.GetObjectFromName(m_kernel.GetPageObjectName(), out p);
            LMHypPageWRP10.CLMPage pagewrp = p as LMHypPageWRP10.CLMPage;
            if (pagewrp != null) return pagewrp.WebResLang;
            else
            {
                string lang=null;
                m_kernel.GetAppliactionLanguage(out lang);
                string[] split = lang.Split('-');
                return split[0];
            }
        }

        public override string GetPresetName()
        {
            return "GoogleMap";
        }

		public override void ReGenerate()
		{
			// A request made while a download is running is dropped, so later edits show up only
			// after another call.
			if (!bgWorkerGetMapShot.IsBusy)
			{
				bgWorkerGetMapShot.RunWorkerAsync();
			}
		}

        public override object GetPropertyClass()
        {
            return m_netcomclass;
        }

        public override string GetInfo()
        {
            // Empty when there is no map or no destination.
            return (this.Map!=null && Map.DestinationLocation != null)? Map.DestinationLocation.Address : string.Empty;
        }

        public override void ShowTabElement(TabPage tab)
        {
			TabGoogleMap tabCtrl;

			// Tab controls are cached in m_tabelems keyed by dllname. The first call creates one,
			// and later calls reuse it and point it at this object through Reset.
			if (!((Dictionary<string, object>)m_tabelems).ContainsKey(m_objectwrp.dllname))
			{
				tabCtrl = new TabGoogleMap(this, m_objectwrp);
				tabCtrl.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
				tabCtrl.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText);
				tabCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
				tabCtrl.Init();

				((Dictionary<string, object>)m_tabelems).Add(m_objectwrp.dllname, tabCtrl);
			}
			else
			{
				tabCtrl = (TabGoogleMap)((Dictionary<string, object>)m_tabelems)[m_objectwrp.dllname];
				tabCtrl.Reset(this, m_objectwrp);
			}

			tab.Controls.Add(tabCtrl);
        }


		public override void SetTabOptions(object tab)
		{
			// dynamic means the Init member is resolved on the tab object at run time.
			dynamic objTab = tab;
			objTab.Init(m_objectwrp, "GoogleMap");
			objTab.Visible = true;
		}

        public override void CopyFrom(CLMManageObject obj)
        {
            // Map is deep-copied through a JSON round trip, so editing the copy leaves the source
            // untouched. The preview bitmap reference is shared with the source object.
            OBJGoogleMap gmobj = (OBJGoogleMap)obj;
			
            string copy = JsonConvert.SerializeObject(gmobj.Map);
            Map = JsonConvert.DeserializeObject<Map>(copy);

            m_bmpMap = gmobj.m_bmpMap;

            m_directions = gmobj.m_directions;
        }

		public override void GetDefaultWH(ref int w, ref int h) {
			// Default size is 486×396 for desktop pages and 245×200 for jQuery Mobile pages.
			if (!m_kernel.isjQueryMobileVersion())
			{
				w = 486;
				h = 396;
			}
			else
			{
				w = 245;
				h = 200;
			}
		}

		public override void SetTabPosition(object tab)
		{
			dynamic objTab = tab;
			objTab.InitTP(m_objectwrp, true, true, true, false, false, true, true, true, true);
			objTab.Visible = true;
		}

		public Bitmap GetGoogleStaticImage(int width, int height, bool showerror)
		{
			// The static map URL gets the center if one is set, then the zoom, a size such as
			// "486x396" and the roadmap type.
			string queryUrl = @"http://maps.google.com/maps/api/staticmap?";

			if (Map.CenterPosition != null)
				queryUrl += "center=" + Map.CenterPosition.Latitude + "," + Map.CenterPosition.Longitude;

			queryUrl += "&zoom=" + Map.Zoom + "&size=" + width + "x" + height + "&maptype=roadmap&sensor=false";

			// The source gets a green marker labelled A and a blue line to the destination. The
			// destination is red, labelled B when a source exists and A otherwise. %7C is the
			// encoded '|'.
			if (Map.SourceLocation != null || Map.DestinationLocation != null)
			{
				string sLabel = "A";

				if (Map.SourceLocation != null)
				{
					queryUrl += "&markers=color:green%7Clabel:A%7C" + Map.SourceLocation.Latitude + "," + Map.SourceLocation.Longitude;
					sLabel = "B";

					if (Map.DestinationLocation != null)
						queryUrl += "&path=color:0x0000ff80|weight:5|" + string.Format("{0},{1}|{2},{3}", Map.SourceLocation.Latitude, Map.SourceLocation.Longitude,
							Map.DestinationLocation.Latitude, Map.DestinationLocation.Longitude
							);
				}
				if (Map.DestinationLocation != null)
				{
					queryUrl += "&markers=color:red%7Clabel:" + sLabel + "%7C" + Map.DestinationLocation.Latitude + "," + Map.DestinationLocation.Longitude;
				}
			}

			var request = WebRequest.Create(queryUrl);
			// Timeout is 30000 ms. Network or decoding errors propagate to the caller.
			request.Timeout = 30000;

			using (WebResponse response = request.GetResponse())
			{
				Stream responseStream = response.GetResponseStream();

				Image img = Image.FromStream(responseStream);
				// The decoded image is rescaled to exactly the requested size before the original
				// is disposed.
				Bitmap bmp = new Bitmap(img, new Size(width, height));
				img.Dispose();

				return bmp;
			}
		}
		

		
        private void bgWorkerGetMapShot_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. On any exception e.Result stays null, and the
                // completion handler ignores it.
                e.Result = GetGoogleStaticImage(m_objectwrp.w, m_objectwrp.h, false);
            }
            catch (Exception) { }
        }

        public void GenerateImage()
		{
			string filename = m_kernel.SetupjQTempDir();
			// The file is named page name, underscore, object name, then "_draw.html", inside the
			// temp directory from SetupjQTempDir.
			filename = Path.Combine(filename, Path.GetFileNameWithoutExtension(m_kernel.GetCurrentPageFilename()) + "_" + ObjectName + "_draw.html");

			Dictionary<string, object> param = new Dictionary<string, object>();

			List<object> positions = new List<object>();
            if (Map.SourceLocation != null)
                positions.Add(new { Address = Map.SourceLocation.Address, Latitude = Map.SourceLocation.Latitude, Longitude = Map.SourceLocation.Longitude});
            if (Map.DestinationLocation != null)
                positions.Add(new { Address = Map.DestinationLocation.Address, Latitude = Map.DestinationLocation.Latitude, Longitude = Map.DestinationLocation.Longitude});
            

			string[] position = new string[0];
			if (Map.CenterPosition != null)
				position = new string[] { Map.CenterPosition.Latitude, Map.CenterPosition.Longitude };

			m_draw_htmlfilename = filename;
		}

		private void bgWorkerGetMapShot_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// BackgroundWorker raises this through the synchronization context captured at
			// RunWorkerAsync. A null result means the download failed, and the current image is
			// kept.
			if (e.Result == null) return;
			m_downloads++;

			if (m_bmpMap != null)
			{
				// The previous bitmap is disposed before replacement so its GDI+ resources are
				// released.
				m_bmpMap.Dispose();
			}
			m_bmpMap = (Bitmap)e.Result;
			// Failures while requesting a repaint are ignored.
			try { m_objectwrp.Invalidate(); }
			catch { }
		}

		private void m_webClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			// Cancelled downloads are ignored, and errors are shown in a message box without
			// touching the current image.
			if (e.Cancelled) return;
			if (e.Error != null)
			{
                Interaction.MsgBox(e.Error.Message, MsgBoxStyle.OkOnly, null);
				return;
			}
            m_downloads++;

			MemoryStream stream = new MemoryStream(e.Result);
			if (m_bmpMap != null)
			{
				m_bmpMap.Dispose();
			}
			// The decoded bitmap is copied because GDI+ needs a stream-backed Bitmap's stream to
			// stay open; the copy lets the stream be closed.
			using (Bitmap loaded = new Bitmap(stream))
				m_bmpMap = new Bitmap(loaded);
			stream.Close();
			stream.Dispose();
			try { m_objectwrp.Invalidate(); }
			catch { }
		}

        protected override void ApplyPropertyBagToObject(ref JsonData jsonDataContent)
        {
            // Applies property-bag keys to Map. "adresse1" sets the destination address, creating
            // the location if needed. An empty "adresse2" removes the source. "streetView" and
            // "controlsEnabled" are parsed with bool.Parse. Any exception is swallowed, so keys
            // after a failing one are skipped.
            base.ApplyPropertyBagToObject(ref jsonDataContent);

            try
            {
                if (jsonDataContent.ContainsKey("adresse1") && jsonDataContent["adresse1"] != null)
                {
                    if (Map.DestinationLocation == null) Map.DestinationLocation = new Location();
                    Map.DestinationLocation.Address = jsonDataContent["adresse1"].ToString();
                }

                if (jsonDataContent.ContainsKey("adresse2") && jsonDataContent["adresse2"] != null)
                {
                    if (jsonDataContent["adresse2"].ToString() == "")
                        Map.SourceLocation = null;
                    else if (Map.SourceLocation == null) Map.SourceLocation = new Location { Address = jsonDataContent["adresse2"].ToString() };
                    else Map.SourceLocation.Address = jsonDataContent["adresse2"].ToString();
                }

                if (jsonDataContent.ContainsKey("streetView") && jsonDataContent["streetView"] != null)
                {
                    Map.EnableStreetView = bool.Parse(jsonDataContent["streetView"].ToString());
                }

                if (jsonDataContent.ContainsKey("controlsEnabled") && jsonDataContent["controlsEnabled"] != null)
                {
                    Map.GenerateControls = bool.Parse(jsonDataContent["controlsEnabled"].ToString());
                }
            }
            catch (Exception)
            { }
        }
    }
}
