/*
 * A user control that edits a map object's settings and previews the result in an embedded web
 * browser. Init gets the kernel from the wrapped object, and FillObjetTab then copies the map
 * model into the controls and calls ShowMap, which builds the preview and iframe paths and
 * navigates. Each user edit pushes an undo entry on the kernel, changes m_googlemap.Map and
 * re-renders through ShowMap. The preview page reports back through its document title, which can
 * trigger status messages, update the distance label and restart a timer whose tick calls
 * ReflectPropertyChange. m_blnInitDone keeps the drop-down and checkbox handlers from acting while
 * FillObjetTab is setting the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LitJson;
using ValteTro.Model;
using LMHypKernelWrp10;
using LMWebCreatorKernelRes10;
using Microsoft.VisualBasic;
using Newtonsoft.Json;

namespace ValteTro
{
    public partial class TabGoogleMap : UserControl
    {
        /// <summary>
        /// The edited page object: its w and h size the iframe path, its objectname is passed to
        /// ReflectPropertyChange, and it is the value pushed onto undo.
        /// </summary>
        public CLMObject m_objwrp;
        /// <summary>
        /// Holds the Map model that this tab edits, and supplies the localized message strings.
        /// </summary>
        public OBJGoogleMap m_googlemap;
        /// <summary>
        /// Set only by Init, so ShowMap and every handler that uses the kernel depend on Init
        /// having run first.
        /// </summary>
        public CLMKernel m_kernel;

        public string lang;
        public string slang;


        /// <summary>
        /// Stays false while the controls are being filled, so their change handlers neither push
        /// undo nor re-render; Init sets it to true last.
        /// </summary>
        private bool m_blnInitDone;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the controls only; the kernel is not fetched here, so Init must be called before
        /// the tab is used.
        /// </summary>
        public TabGoogleMap(OBJGoogleMap objmanage, CLMObject obj)
        {
            InitializeComponent();

            m_googlemap = objmanage;
            m_objwrp = obj;
        }

        public void Init()
        {
            object kernel = m_kernel;
            // GetKernel returns the kernel through an object-typed out parameter, so an object
            // local receives it and is then cast.
            m_objwrp.GetKernel(out kernel);
            m_kernel = (CLMKernel)kernel;

            // Runs before the flag is set, so setting Checked and SelectedIndex inside it does not
            // fire the editing handlers.
            FillObjetTab();

            m_blnInitDone = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout and event wiring. Address1TextBox and AddressDirection2TextBox
        /// share the destination KeyUp and Leave handlers.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabGoogleMap));
            this.Address1Label = new System.Windows.Forms.Label();
            this.MapPreviewPanel = new System.Windows.Forms.Panel();
            this.MapPreviewWebBrowser = new System.Windows.Forms.WebBrowser();
            this.ImageUtilList = new System.Windows.Forms.ImageList(this.components);
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.InputsPanel = new System.Windows.Forms.Panel();
            this.ShowControlsCheckBox = new System.Windows.Forms.CheckBox();
            this.DirectionGroupBox = new System.Windows.Forms.GroupBox();
            this.DistanceLabel = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.AddressDirection1TextBox = new System.Windows.Forms.TextBox();
            this.AddressDirection2TextBox = new System.Windows.Forms.TextBox();
            this.MapTypeLabel = new System.Windows.Forms.Label();
            this.EnableStreetViewCheckBox = new System.Windows.Forms.CheckBox();
            this.MapTypeDropDownList = new System.Windows.Forms.ComboBox();
            this.Address1TextBox = new System.Windows.Forms.TextBox();
            this.PanelName = new System.Windows.Forms.Panel();
            this.UcManageNameAndAlt1 = new LMWebCreatorKernelRes10.UCManageNameAndAlt();
            this.Timer = new System.Windows.Forms.Timer(this.components);
            this.MapPreviewPanel.SuspendLayout();
            this.InputsPanel.SuspendLayout();
            this.DirectionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.PanelName.SuspendLayout();
            this.SuspendLayout();
            // 
            // Address1Label
            // 
            resources.ApplyResources(this.Address1Label, "Address1Label");
            this.Address1Label.Name = "Address1Label";
            this.ToolTip1.SetToolTip(this.Address1Label, resources.GetString("Address1Label.ToolTip"));
            // 
            // MapPreviewPanel
            // 
            resources.ApplyResources(this.MapPreviewPanel, "MapPreviewPanel");
            this.MapPreviewPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.MapPreviewPanel.Controls.Add(this.MapPreviewWebBrowser);
            this.MapPreviewPanel.Name = "MapPreviewPanel";
            this.ToolTip1.SetToolTip(this.MapPreviewPanel, resources.GetString("MapPreviewPanel.ToolTip"));
            // 
            // MapPreviewWebBrowser
            // 
            resources.ApplyResources(this.MapPreviewWebBrowser, "MapPreviewWebBrowser");
            this.MapPreviewWebBrowser.Name = "MapPreviewWebBrowser";
            this.MapPreviewWebBrowser.ScrollBarsEnabled = false;
            this.ToolTip1.SetToolTip(this.MapPreviewWebBrowser, resources.GetString("MapPreviewWebBrowser.ToolTip"));
            // 
            // ImageUtilList
            // 
            this.ImageUtilList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageUtilList.ImageStream")));
            this.ImageUtilList.TransparentColor = System.Drawing.Color.Fuchsia;
            this.ImageUtilList.Images.SetKeyName(0, "");
            this.ImageUtilList.Images.SetKeyName(1, "");
            this.ImageUtilList.Images.SetKeyName(2, "");
            this.ImageUtilList.Images.SetKeyName(3, "");
            this.ImageUtilList.Images.SetKeyName(4, "");
            this.ImageUtilList.Images.SetKeyName(5, "");
            // 
            // InputsPanel
            // 
            resources.ApplyResources(this.InputsPanel, "InputsPanel");
            this.InputsPanel.Controls.Add(this.ShowControlsCheckBox);
            this.InputsPanel.Controls.Add(this.DirectionGroupBox);
            this.InputsPanel.Controls.Add(this.MapTypeLabel);
            this.InputsPanel.Controls.Add(this.EnableStreetViewCheckBox);
            this.InputsPanel.Controls.Add(this.MapTypeDropDownList);
            this.InputsPanel.Controls.Add(this.Address1TextBox);
            this.InputsPanel.Controls.Add(this.Address1Label);
            this.InputsPanel.Name = "InputsPanel";
            this.ToolTip1.SetToolTip(this.InputsPanel, resources.GetString("InputsPanel.ToolTip"));
            // 
            // ShowControlsCheckBox
            // 
            resources.ApplyResources(this.ShowControlsCheckBox, "ShowControlsCheckBox");
            this.ShowControlsCheckBox.Name = "ShowControlsCheckBox";
            this.ToolTip1.SetToolTip(this.ShowControlsCheckBox, resources.GetString("ShowControlsCheckBox.ToolTip"));
            this.ShowControlsCheckBox.UseVisualStyleBackColor = true;
            this.ShowControlsCheckBox.CheckedChanged += new System.EventHandler(this.ShowControlsCheckBox_CheckedChanged);
            // 
            // DirectionGroupBox
            // 
            resources.ApplyResources(this.DirectionGroupBox, "DirectionGroupBox");
            this.DirectionGroupBox.Controls.Add(this.DistanceLabel);
            this.DirectionGroupBox.Controls.Add(this.pictureBox2);
            this.DirectionGroupBox.Controls.Add(this.pictureBox1);
            this.DirectionGroupBox.Controls.Add(this.AddressDirection1TextBox);
            this.DirectionGroupBox.Controls.Add(this.AddressDirection2TextBox);
            this.DirectionGroupBox.Name = "DirectionGroupBox";
            this.DirectionGroupBox.TabStop = false;
            this.ToolTip1.SetToolTip(this.DirectionGroupBox, resources.GetString("DirectionGroupBox.ToolTip"));
            // 
            // DistanceLabel
            // 
            resources.ApplyResources(this.DistanceLabel, "DistanceLabel");
            this.DistanceLabel.Name = "DistanceLabel";
            this.ToolTip1.SetToolTip(this.DistanceLabel, resources.GetString("DistanceLabel.ToolTip"));
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            this.ToolTip1.SetToolTip(this.pictureBox2, resources.GetString("pictureBox2.ToolTip"));
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.ToolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // AddressDirection1TextBox
            // 
            resources.ApplyResources(this.AddressDirection1TextBox, "AddressDirection1TextBox");
            this.AddressDirection1TextBox.Name = "AddressDirection1TextBox";
            this.ToolTip1.SetToolTip(this.AddressDirection1TextBox, resources.GetString("AddressDirection1TextBox.ToolTip"));
            this.AddressDirection1TextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SourceAddressTextBox_KeyUp);
            this.AddressDirection1TextBox.Leave += new System.EventHandler(this.SourceAddressTextBox_LostFocus);
            // 
            // AddressDirection2TextBox
            // 
            resources.ApplyResources(this.AddressDirection2TextBox, "AddressDirection2TextBox");
            this.AddressDirection2TextBox.Name = "AddressDirection2TextBox";
            this.ToolTip1.SetToolTip(this.AddressDirection2TextBox, resources.GetString("AddressDirection2TextBox.ToolTip"));
            this.AddressDirection2TextBox.TextChanged += new System.EventHandler(this.AddressDirection2TextBox_TextChanged);
            this.AddressDirection2TextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DestinationAddressTextBox_KeyUp);
            this.AddressDirection2TextBox.Leave += new System.EventHandler(this.DestinationAddressTextBox_LostFocus);
            // 
            // MapTypeLabel
            // 
            resources.ApplyResources(this.MapTypeLabel, "MapTypeLabel");
            this.MapTypeLabel.Name = "MapTypeLabel";
            this.ToolTip1.SetToolTip(this.MapTypeLabel, resources.GetString("MapTypeLabel.ToolTip"));
            // 
            // EnableStreetViewCheckBox
            // 
            resources.ApplyResources(this.EnableStreetViewCheckBox, "EnableStreetViewCheckBox");
            this.EnableStreetViewCheckBox.Name = "EnableStreetViewCheckBox";
            this.ToolTip1.SetToolTip(this.EnableStreetViewCheckBox, resources.GetString("EnableStreetViewCheckBox.ToolTip"));
            this.EnableStreetViewCheckBox.UseVisualStyleBackColor = true;
            this.EnableStreetViewCheckBox.CheckedChanged += new System.EventHandler(this.EnableStreetViewCheckBox_CheckedChanged);
            // 
            // MapTypeDropDownList
            // 
            resources.ApplyResources(this.MapTypeDropDownList, "MapTypeDropDownList");
            this.MapTypeDropDownList.DisplayMember = "Default Map";
            this.MapTypeDropDownList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MapTypeDropDownList.FormattingEnabled = true;
            this.MapTypeDropDownList.Items.AddRange(new object[] {
            resources.GetString("MapTypeDropDownList.Items"),
            resources.GetString("MapTypeDropDownList.Items1")});
            this.MapTypeDropDownList.Name = "MapTypeDropDownList";
            this.ToolTip1.SetToolTip(this.MapTypeDropDownList, resources.GetString("MapTypeDropDownList.ToolTip"));
            this.MapTypeDropDownList.SelectedIndexChanged += new System.EventHandler(this.MapTypeDropDownList_SelectedIndexChanged);
            // 
            // Address1TextBox
            // 
            resources.ApplyResources(this.Address1TextBox, "Address1TextBox");
            this.Address1TextBox.Name = "Address1TextBox";
            this.ToolTip1.SetToolTip(this.Address1TextBox, resources.GetString("Address1TextBox.ToolTip"));
            this.Address1TextBox.TextChanged += new System.EventHandler(this.Address1TextBox_TextChanged);
            this.Address1TextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DestinationAddressTextBox_KeyUp);
            this.Address1TextBox.Leave += new System.EventHandler(this.DestinationAddressTextBox_LostFocus);
            // 
            // PanelName
            // 
            resources.ApplyResources(this.PanelName, "PanelName");
            this.PanelName.Controls.Add(this.UcManageNameAndAlt1);
            this.PanelName.Name = "PanelName";
            this.ToolTip1.SetToolTip(this.PanelName, resources.GetString("PanelName.ToolTip"));
            // 
            // UcManageNameAndAlt1
            // 
            resources.ApplyResources(this.UcManageNameAndAlt1, "UcManageNameAndAlt1");
            this.UcManageNameAndAlt1.Name = "UcManageNameAndAlt1";
            this.ToolTip1.SetToolTip(this.UcManageNameAndAlt1, resources.GetString("UcManageNameAndAlt1.ToolTip"));
            // 
            // Timer
            // 
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // TabGoogleMap
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.MapPreviewPanel);
            this.Controls.Add(this.InputsPanel);
            this.Controls.Add(this.PanelName);
            this.Name = "TabGoogleMap";
            this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.MapPreviewPanel.ResumeLayout(false);
            this.InputsPanel.ResumeLayout(false);
            this.InputsPanel.PerformLayout();
            this.DirectionGroupBox.ResumeLayout(false);
            this.DirectionGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.PanelName.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        internal Panel InputsPanel;
        internal Panel PanelName;
        internal UCManageNameAndAlt UcManageNameAndAlt1;
        internal Panel MapPreviewPanel;
        /// <summary>
        /// The destination address for a simple map; its text is mirrored into
        /// AddressDirection2TextBox.
        /// </summary>
        private TextBox Address1TextBox;
        private WebBrowser MapPreviewWebBrowser;
        /// <summary>
        /// No Interval is set, so the WinForms default of 100 ms applies.
        /// </summary>
        private Timer Timer;
        private Label Address1Label;
        private CheckBox EnableStreetViewCheckBox;
        private ComboBox MapTypeDropDownList;
        private Label MapTypeLabel;
        internal ImageList ImageUtilList;
        private GroupBox DirectionGroupBox;
        private TextBox AddressDirection1TextBox;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private Label DistanceLabel;
        internal ToolTip ToolTip1;
        private CheckBox ShowControlsCheckBox;
        private TextBox AddressDirection2TextBox;

        /// <summary>
        /// Lets the same control be reused for another object. Clearing the flag keeps the refill
        /// from acting as a user edit.
        /// </summary>
        public void Reset(OBJGoogleMap objmanage, CLMObject obj)
        {
            m_blnInitDone = false;

            m_googlemap = objmanage;
            m_objwrp = obj;

            Init();
        }
        private void FillObjetTab()
        {
            // When there is no Map yet, a new one is created with a default destination chosen by
            // the thread culture. For example, "es-ES" gives Madrid, while an unlisted culture
            // such as "en-GB" falls to Washington DC.
            if (m_googlemap.Map == null)
            {
                //Default value
                m_googlemap.Map = new Model.Map();
                switch (System.Threading.Thread.CurrentThread.CurrentCulture.Name)
                { 
                    case "de-DE": //Germany (Berlin)
                        m_googlemap.Map.DestinationLocation = new Location { Address = "Berlin, Deutschland" };
                        break;

                    case "es-ES": //Spain (Madrid)
                        m_googlemap.Map.DestinationLocation = new Location { Address = "Madrid, España" };
                        break;

                    case "nl-NL": //Amsterdam
                        m_googlemap.Map.DestinationLocation = new Location { Address = "Amsterdam, Nederland" };
                        break;

                    case "fr-CA": //Canada french (Paris)
                        m_googlemap.Map.DestinationLocation = new Location { Address = "Paris, France" };
                        break;

                    default:
                        m_googlemap.Map.DestinationLocation = new Location { Address = "Washington DC, USA" };
                        break;
                }
            }

            MapPreviewWebBrowser.DocumentTitleChanged += WebBrowser_DocumentTitleChanged;
            EnableStreetViewCheckBox.Checked = m_googlemap.Map.EnableStreetView;
            ShowControlsCheckBox.Checked = m_googlemap.Map.GenerateControls;

            DirectionGroupBox.Visible = m_googlemap.Map.Type == MapType.Direction;
            // Depends on the enum order matching the item order: SimpleMap is 0 and Direction is
            // 1.
            MapTypeDropDownList.SelectedIndex = (int)m_googlemap.Map.Type;

            AddressDirection1TextBox.Text = m_googlemap.Map.SourceLocation != null ? m_googlemap.Map.SourceLocation.Address : string.Empty;
            // Setting this text fires its TextChanged handler, which copies it into
            // Address1TextBox, so both boxes show the destination.
            AddressDirection2TextBox.Text = m_googlemap.Map.DestinationLocation != null ? m_googlemap.Map.DestinationLocation.Address : string.Empty;
            
            ShowMap();
        }

        /// <summary>
        /// Errors from path generation or navigation are shown in a message box instead of being
        /// thrown.
        /// </summary>
        private void ShowMap()
        {
            try
            {
                string strSubLanguage;
                m_kernel.GetAppliactionLanguage(out strSubLanguage);
                // A language such as "fr-CA" splits into "fr" and "CA", and only "fr" is used; a
                // value with no dash passes through whole.
                string[] languageSubParts = strSubLanguage.Split(new char[] { '-' });

                m_googlemap.Map.GeneratePreviewPath(languageSubParts[0], MapPreviewWebBrowser.Width, MapPreviewWebBrowser.Height);
                // The last argument is true only when the kernel is the jQuery Mobile version and
                // the object's IsFullWidth equals 1.
                m_googlemap.Map.GenerateIFramePath(languageSubParts[0], m_objwrp.w, m_objwrp.h, (m_kernel.isjQueryMobileVersion() && m_objwrp.IsFullWidth == 1));

                if (!MapPreviewWebBrowser.IsDisposed)
                {
                    MapPreviewWebBrowser.Navigate(new Uri(m_googlemap.Map.PreviewPath));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Works as a one-shot timer: it stops itself before reporting the change.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Timer.Stop();
            m_kernel.ReflectPropertyChange(m_objwrp.objectname);
        }

        /// <summary>
        /// Stopping and then starting restarts the countdown, so several calls within one interval
        /// end in a single tick.
        /// </summary>
        public void StartTimerRefresh()
        {
            //Stop the timer
            Timer.Stop();

            //Start new timer to wait for the next tick
            Timer.Start();
        }

        /// <summary>
        /// The preview page reports back by setting its title to JSON. For example,
        /// {"errorCode":"ZERO_RESULTS","distance":null} shows the zero-results message and clears
        /// the label. A title that is not JSON is ignored, but the timer is restarted either way.
        /// </summary>
        private void WebBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            Dictionary<string, dynamic> documentTitle = null;
            try
            {
                documentTitle = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(this.MapPreviewWebBrowser.DocumentTitle);
            }
            catch
            {
                //Ignore Deserialization exception
            }

            if (documentTitle != null)
            {
                if (documentTitle["errorCode"] != null)
                {
                    string errorStatus = documentTitle["errorCode"];
                    HandleGoogleStatus(errorStatus);
                }

                string distance = documentTitle["distance"];
                this.DistanceLabel.Text = string.IsNullOrEmpty(distance) ? "" : distance;
            }

            //Start the timer
            StartTimerRefresh();
        }

        /// <summary>
        /// Return commits the text as if focus had left the box. Escape restores the stored source
        /// address and puts the caret at the end.
        /// </summary>
        private void SourceAddressTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (e.KeyCode == Keys.Return)
            {
                SourceAddressTextBox_LostFocus(sender, null);
            }

            if (e.KeyCode == Keys.Escape)
            {
                textBox.Text = m_googlemap.Map.SourceLocation != null ? m_googlemap.Map.SourceLocation.Address : string.Empty;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        /// <summary>
        /// Commits only a real change. With no stored location and empty text, nothing happens;
        /// stored "Paris" with text "Paris" is also skipped; stored null with "Lyon" is committed.
        /// The undo entry is pushed before the model changes.
        /// </summary>
        private void SourceAddressTextBox_LostFocus(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            string newText = (sender as TextBox).Text;
            if ((m_googlemap.Map.SourceLocation != null || !string.IsNullOrEmpty(newText)) && (m_googlemap.Map.SourceLocation == null || m_googlemap.Map.SourceLocation.Address != newText))
            {
                object w = m_objwrp;
                m_kernel.PushUndoModifyObject(ref w, false);
                m_googlemap.Map.SourceLocation = new Location { Address = newText };

                ShowMap();
                m_kernel.ReflectPropertyChange(m_objwrp.objectname);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shared by both destination text boxes; it restores from DestinationLocation in the same
        /// way the source handler restores from SourceLocation.
        /// </summary>
        private void DestinationAddressTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (e.KeyCode == Keys.Return)
            {
                DestinationAddressTextBox_LostFocus(sender, null);
            }

            if (e.KeyCode == Keys.Escape)
            {
                textBox.Text = m_googlemap.Map.DestinationLocation != null ? m_googlemap.Map.DestinationLocation.Address : string.Empty;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        /// <summary>
        /// Uses the same change test as the source handler, applied to DestinationLocation.
        /// </summary>
        private void DestinationAddressTextBox_LostFocus(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            string newText = (sender as TextBox).Text;
            if ((m_googlemap.Map.DestinationLocation != null || !string.IsNullOrEmpty(newText)) && (m_googlemap.Map.DestinationLocation == null || m_googlemap.Map.DestinationLocation.Address != newText))
            {
                object w = m_objwrp;
                m_kernel.PushUndoModifyObject(ref w, false);
                m_googlemap.Map.DestinationLocation = new Location { Address = newText };

                ShowMap();
                m_kernel.ReflectPropertyChange(m_objwrp.objectname);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Maps a status code to the resource key of the same name. "OK" shows nothing, and any
        /// code that is not listed shows ERROR_DEFAULT.
        /// </summary>
        public void HandleGoogleStatus(string status)
        {
            switch (status)
            {
                case "OK":
                    break;

                case "ZERO_RESULTS":
                    Interaction.MsgBox(m_googlemap.GetResourceString("ZERO_RESULTS"), MsgBoxStyle.Exclamation, "");
                    break;

                case "OVER_QUERY_LIMIT":
                    Interaction.MsgBox(m_googlemap.GetResourceString("OVER_QUERY_LIMIT"), MsgBoxStyle.Exclamation, "");
                    break;

                case "REQUEST_DENIED":
                    Interaction.MsgBox(m_googlemap.GetResourceString("REQUEST_DENIED"), MsgBoxStyle.Exclamation, "");
                    break;

                case "INVALID_REQUEST":
                    Interaction.MsgBox(m_googlemap.GetResourceString("INVALID_REQUEST"), MsgBoxStyle.Exclamation, "");
                    break;

                default:
                    Interaction.MsgBox(m_googlemap.GetResourceString("ERROR_DEFAULT"), MsgBoxStyle.Exclamation, "");
                    break;
            }
        }

        private void Address1TextBox_TextChanged(object sender, EventArgs e)
        {
            // The inequality check stops the two mirroring handlers from setting each other's text
            // again and again.
            if (Address1TextBox.Text != AddressDirection2TextBox.Text)
                AddressDirection2TextBox.Text = Address1TextBox.Text;
        }

        private void AddressDirection2TextBox_TextChanged(object sender, EventArgs e)
        {
            if (Address1TextBox.Text != AddressDirection2TextBox.Text)
                Address1TextBox.Text = AddressDirection2TextBox.Text;
        }

        /// <summary>
        /// Switching to SimpleMap drops the source location. The text boxes are then refilled from
        /// the model, and ShowMap re-renders; ReflectPropertyChange is not called directly here.
        /// </summary>
        private void MapTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_blnInitDone == false) return;

            object w = m_objwrp;
            m_kernel.PushUndoModifyObject(ref w, false);
            var mapType = (MapType)MapTypeDropDownList.SelectedIndex;

            m_googlemap.Map.Type = mapType;
            DirectionGroupBox.Visible = mapType == MapType.Direction;
            if (MapType.SimpleMap == mapType)
                m_googlemap.Map.SourceLocation = null;

            AddressDirection1TextBox.Text = m_googlemap.Map.SourceLocation != null ? m_googlemap.Map.SourceLocation.Address : string.Empty;
            AddressDirection2TextBox.Text = m_googlemap.Map.DestinationLocation != null ? m_googlemap.Map.DestinationLocation.Address : string.Empty;

            ShowMap();
        }

        /// <summary>
        /// Records an undo entry, then stores the new street-view setting and re-renders.
        /// </summary>
        private void EnableStreetViewCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_blnInitDone)
                return;

            object w = m_objwrp;
            m_kernel.PushUndoModifyObject(ref w, false);
            m_googlemap.Map.EnableStreetView = (sender as CheckBox).Checked;
            ShowMap();
        }

        /// <summary>
        /// Same sequence as the street-view handler, applied to GenerateControls.
        /// </summary>
        private void ShowControlsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_blnInitDone)
                return;

            object w = m_objwrp;
            m_kernel.PushUndoModifyObject(ref w, false);
            m_googlemap.Map.GenerateControls = (sender as CheckBox).Checked;
            ShowMap();
        }
    }
}
