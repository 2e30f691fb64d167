/*
 * Parallel sink and source enums; matching currency prefixes share values: HC 0, SC 1, TC 2.
 */
namespace Zenmetor.ZenmetorAnalytic
{
    public enum CurrencySinkType
    {
        HC_SINK = 0,
        SC_SINK = 1,
        TC_SINK = 2,
    }

    public enum CurrencySourceType
    {
        HC_SOURCE = 0,
        SC_SOURCE = 1,
        TC_SOURCE = 2,
    }
}
