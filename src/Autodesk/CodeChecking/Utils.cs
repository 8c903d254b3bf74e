namespace Autodesk.CodeChecking
{
    /// <summary>
    /// Generic utility wrapper class
    /// </summary>
    public class Utils
    {
        public Utils()
        {
        }
    }
}
