/*
 * Declares the Utf8Checker class, which has no members.
 */
namespace Ixtarex.Util
{
    public class Utf8Checker
    {
    }
}
