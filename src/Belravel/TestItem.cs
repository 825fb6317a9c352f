namespace Belravel
{
    /// <summary>
    /// An item of the debug screen InternetConnectionTest (src/InternetConnectionTest.cs).
    /// </summary>
    public class TestItem
    {
        public void OK()
        {
        }
    }
}
