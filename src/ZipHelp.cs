/*
 * Declares a class with no fields or methods and no work beyond construction.
 */
namespace DravoTia
{
    class ZipHelp
    {
        public ZipHelp()
        {
        }
    }
}
