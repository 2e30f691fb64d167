/*
 * The concrete component that UnityEntity.Instance adds to the shared object.
 */
using UnityEngine;

public class ZenmetorAssetBundlesUnityEntity : Zenmetor.AssetBundles.Internal.UnityEntity
{
};
