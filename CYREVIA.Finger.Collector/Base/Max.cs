/*
 * Declares an empty class with no fields and only a parameterless constructor.
 */
namespace CYREVIA.Finger.Collector.Base
{
    using System.Drawing.Imaging;

    public class Max
    {
        public Max()
        {
        }
    }
}
