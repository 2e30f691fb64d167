/*
 * Declares one method returning a debug description string for a cache request.
 */
namespace Zenmetor.ChartBoost.Utils
{
    public interface ICacheRequest
    {
        string DebugDescription();
    }
}
