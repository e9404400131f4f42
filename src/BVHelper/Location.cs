namespace BVHelper
{
    /// <summary>
    /// where an address is, as the city data file places it; an empty Location is the middle of the map
    /// </summary>
    public class Location
    {
        public string countryCode;
        public string countryName;
        public string region;
        public string city;
        public double latitude;
        public double longitude;
        public int area_code;
    }
}
