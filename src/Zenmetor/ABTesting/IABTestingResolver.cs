/*
 * Declares a single-method contract that produces an ABTestingResolution on demand.
 */
namespace Zenmetor.ABTesting
{
    public interface IABTestingResolver
    {
        ABTestingResolution Resolve();
    }
}
