/*
 * Holds map settings and optional start and destination locations, and turns them into two web
 * addresses, one for the embedded map and one for its preview. IFramePath and PreviewPath stay
 * null until their Generate method runs or a saved map is loaded. Because nothing recomputes
 * them, the Generate methods must be called again after any setting changes. Type and
 * CenterPosition are stored but are not used in either address.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace ValteTro.Model
{
    public class Map
    {
        #region Private Fields

        private MapType type;
        private int zoom;
        private Boolean enableStreetView;
        private Boolean generateControls;
        private Location sourceLocation;
        private Location destinationLocation;
        private Position centerPosition;

        private string iframePath;
        private string previewPath;

        #endregion 

        #region Public Properties
        public MapType Type
        {
            set { type = value; }
            get { return type; }
        }
        public int Zoom
        {
            set { zoom = value; }
            get { return zoom; }
        }
        public Boolean EnableStreetView
        {
            set { enableStreetView = value; }
            get { return enableStreetView; }
        }
        public Boolean GenerateControls
        {
            set { generateControls = value; }
            get { return generateControls; }
        }
        public Location SourceLocation
        {
            get { return sourceLocation; }
            set { sourceLocation = value; }
        }
        public Location DestinationLocation
        {
            get { return destinationLocation; }
            set { destinationLocation = value; }
        }
        public Position CenterPosition
        {
            get { return centerPosition; }
            set { centerPosition = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// A new map starts at zoom 15 with street view on and controls off; Zoom is not written
        /// into either generated address.
        /// </summary>
        public Map()
        {
            Zoom = 15;
            EnableStreetView = true;
            GenerateControls = false;
        }

        #endregion

        #region correct special characters from iframe url
        /// <summary>
        /// Spaces become underscores; ampersands, hashes, pluses and apostrophes become %26, %23, %2B
        /// and %27, so that an address stays one query value. Every other character is left
        /// unchanged, and a null input throws. Example: "rue de l'Eglise" becomes "rue_de_l%27Eglise".
        /// </summary>
        private string ReplaceCharactersForHtml(string input)
        {
            return input.Replace(" ", "_").Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B").Replace("'", "%27");
        }
        #endregion

        #region Generate IFrame Path

        public void GenerateIFramePath(string lang, int width, int height, Boolean isMobileFullWidth) {
            string sourceAddressPart = null;
            string destinationAddressPart = null;

            // A null SourceLocation leaves this part empty.
            if (this.SourceLocation != null) sourceAddressPart = "&Adresse2=" + this.ReplaceCharactersForHtml(this.SourceLocation.Address); else sourceAddressPart = "";

            // The ? that opens the query ends the base address, so the query opens with or without
            // either location; without a destination it starts with a bare &.
            if (this.DestinationLocation != null) destinationAddressPart = "Adresse1=" + this.ReplaceCharactersForHtml(this.DestinationLocation.Address); else destinationAddressPart = "";

            // When isMobileFullWidth is true, width is left out and a bare & joins the height.
            // Booleans print as True or False. Example: width 600, height 400, not full width,
            // street view on, controls off gives
            // &width=600px&height=400px&SV=True&ControlsEnabled=False&AK=1&LANG= followed by lang.
            IFramePath = @"https://www.mapembed.example/fr/GoogleMapAPI/?"+ destinationAddressPart + sourceAddressPart + (isMobileFullWidth ? "&" :  "&width=" + width + "px&") + "height=" + height + "px&SV=" + this.EnableStreetView + "&ControlsEnabled=" + GenerateControls + "&AK=1&LANG=" + lang;
            
        }

        #endregion

        #region Generate Preview Path
        public void GeneratePreviewPath(string lang, int width, int height)
        {
            string sourceAddressPart = null;
            string destinationAddressPart = null;

            if (this.SourceLocation != null) sourceAddressPart = "&Adresse2=" + this.ReplaceCharactersForHtml(this.SourceLocation.Address); else sourceAddressPart = "";

            if (this.DestinationLocation != null) destinationAddressPart = "Adresse1=" + this.ReplaceCharactersForHtml(this.DestinationLocation.Address); else destinationAddressPart = "";

            // Unlike the embedded path, this one always includes the width, adds WB=True and sets
            // AK to 0 instead of 1.
            PreviewPath = @"https://www.mapembed.example/fr/GoogleMapAPI/?" + destinationAddressPart + sourceAddressPart + "&width=" + width + "px&height=" + height + "px&SV=" + this.EnableStreetView + "&ControlsEnabled=" + GenerateControls + "&WB=True&AK=0&LANG="+ lang;
                
        }
        #endregion

        /// <summary>
        /// Only the Generate methods and loading a saved map set these, and each call replaces the
        /// previous value.
        /// </summary>
        [JsonProperty]
        public string IFramePath
        {
            get { return this.iframePath; }
            private set { this.iframePath = value; }
        }

        [JsonProperty]
        public string PreviewPath
        {
            get { return this.previewPath; }
            private set { this.previewPath = value; }
        }
    }
}
