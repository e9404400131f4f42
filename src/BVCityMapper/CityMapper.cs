using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BVHelper;

namespace BVCityMapper
{
    /// <summary>
    /// locates IPv4 addresses by the ranges of the data file cities.csv beside this assembly
    /// (first address, last address, country code, country name, region, city, latitude, longitude, area code)
    /// </summary>
    public class CityMapper
    {
        private List<uint[]> ranges = new List<uint[]>();
        private List<Location> places = new List<Location>();

        public CityMapper()
        {
            string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CityMapper).Assembly.CodeBase).LocalPath), "cities.csv");
            string[] lines = File.ReadAllLines(file);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(',');
                if (f.Length < 9)
                    continue;
                Location l = new Location();
                l.countryCode = f[2];
                l.countryName = f[3];
                l.region = f[4];
                l.city = f[5];
                l.latitude = double.Parse(f[6], CultureInfo.InvariantCulture);
                l.longitude = double.Parse(f[7], CultureInfo.InvariantCulture);
                l.area_code = int.Parse(f[8], CultureInfo.InvariantCulture);
                ranges.Add(new uint[] { ToNumber(IPAddress.Parse(f[0])), ToNumber(IPAddress.Parse(f[1])) });
                places.Add(l);
            }
        }

        /// <summary>
        /// the Location of the range that holds the address, or null
        /// </summary>
        public Location getCity(IPAddress ip)
        {
            if (ip.AddressFamily != AddressFamily.InterNetwork)
                return null;
            uint n = ToNumber(ip);
            for (int i = 0; i < ranges.Count; i++)
            {
                if (n >= ranges[i][0] && n <= ranges[i][1])
                    return places[i];
            }
            return null;
        }

        private static uint ToNumber(IPAddress ip)
        {
            byte[] b = ip.GetAddressBytes();
            return ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
        }
    }
}
