/*
 * Declares an internal class that holds only an empty constructor.
 */
namespace RENRAREN.Utilities
{
    internal class DbConnect
    {
        public DbConnect()
        { }
    }
}
