/*
 * Holds a location's accuracy, altitude, latitude and longitude as public double fields.
 */
namespace Ixtarex.CaptainPlanet
{
	public class GeoLocation
	{
		public double accuracy;
		public double altitude;
		public double latitude;
		public double longitude;
	}
}
