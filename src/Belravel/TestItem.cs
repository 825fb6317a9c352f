namespace Belravel
{
    /// <summary>
    /// An item of the debug screen Test (src/InternetConnectionTest.cs).
    /// </summary>
    public class TestItem
    {
        public void OK()
        {
        }
    }
}
