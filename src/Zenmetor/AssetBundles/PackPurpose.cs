/*
 * Enumerates three pack purposes; an unset value reads as Binary (0).
 */
namespace Zenmetor.AssetBundles
{
    public enum PackPurpose
    {
        Binary = 0,
        DLC = 1,
        Ignore = 2,
    }
}
