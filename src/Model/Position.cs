/*
 * Holds a latitude and longitude pair as unparsed strings; the two-argument constructor takes
 * latitude first, and the parameterless one leaves both null.
 */
namespace ValteTro.Model
{
    public class Position
    {
        public Position() { }
        public Position(string lat, string lon)
        {
            this.Latitude = lat;
            this.Longitude = lon;
        }

        private string longitude;
        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        private string latitude;
        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

    }
}
