/*
 * Wraps a single 32-bit unsigned value in a struct named size_t.
 */
namespace FFmpeg.AutoGen
{
	public struct size_t
	{
		public uint value;
	}
}
