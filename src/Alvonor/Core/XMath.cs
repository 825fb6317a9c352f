/*
 * Named float constants for 0 and 1.
 */
namespace Alvonor.Core
{
	public static class XMath
	{
		public const float Zero = 0f;
		public const float One = 1f;
	}
}
