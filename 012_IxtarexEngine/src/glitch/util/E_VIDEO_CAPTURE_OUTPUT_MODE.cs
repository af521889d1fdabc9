/*
 * Int-backed video capture output modes. EVCOM_COUNT equals 3, the number of members before it.
 */
namespace glitch.util
{
	public enum E_VIDEO_CAPTURE_OUTPUT_MODE
	{
		EVCOM_IMAGES,
		EVCOM_MOV,
		EVCOM_AVI,
		EVCOM_COUNT
	}
}
