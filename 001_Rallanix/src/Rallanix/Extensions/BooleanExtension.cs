/*
 * Turns a bool into lowercase text: true gives "true", false gives "false".
 */
namespace Rallanix.Extensions
{
    public static class BooleanExtension
    {
        public static string ToLowerString(this bool _bool)
        {
            return _bool.ToString().ToLower();
        }
    }
}
