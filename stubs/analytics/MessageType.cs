// Stand-in for the analytics data format's message types (ADF), part of the analytics service
// that can't be had here; the game only passes a server-given value through.
namespace ADF
{
	public enum MessageType
	{
	}
}
