/*
 * Holds an address and its coordinates, all as strings with no validation. Map reads only Address
 * when it builds its paths, so the coordinates never affect them.
 */
namespace ValteTro.Model
{
    public class Location
    {
        #region Private Fields

        private string address;
        private string longitude;
        private string latitude;

        #endregion

        #region Public Properties

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        #endregion
    }
}
