/*
 * Static logging calls for plain, warning and error messages; every body is empty, so calls have
 * no effect.
 */
namespace Alvonor.Core
{
	public static class XLog
	{
		public static void Out(string message, params object[] parameters)
		{
		}
		
		public static void OutWarning(string message, params object[] parameters)
		{
		}
		
		public static void OutError(string message, params object[] parameters)
		{
		}
	}
}
