namespace Belravel
{
    /// <summary>
    /// An item of the debug screen Test (src/Test.2.cs).
    /// </summary>
    public class aaaa
    {
        public void OK()
        {
        }
    }
}
