/*
 * An empty concrete subclass of DynamicContent.Impl, adding nothing to that base type.
 */
using UnityEngine;

using Zenmetor.DynamicContentPipeline;


public class ZenmetorDynamicContentPipelineDynamicContentImpl : DynamicContent.Impl
{
}
