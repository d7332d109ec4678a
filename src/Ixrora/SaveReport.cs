/*
 * Callback signature taking one string naming a report type; returns nothing.
 */
namespace Ixrora
{
    public delegate void SaveReport(string type);
}
