/*
 * Int-backed video capture encoders. EVCVE_COUNT equals 6, the number of members before it.
 */
namespace glitch.util
{
	public enum E_VIDEO_CAPTURE_VIDEO_ENCODER
	{
		EVCVE_H264,
		EVCVE_PHOTO_JPEG,
		EVCVE_PRORES_PROXY,
		EVCVE_PRORES,
		EVCVE_PRORES_LT,
		EVCVE_PRORES_HQ,
		EVCVE_COUNT
	}
}
