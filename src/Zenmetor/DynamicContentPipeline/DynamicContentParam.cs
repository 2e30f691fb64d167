/*
 * What one content update fetches: the index by name, from the given content info.
 */
namespace Zenmetor.DynamicContentPipeline
{
	public class DynamicContentParam
	{
		public string SpecialIndexName { get; set; }
		public bool IsAddonContent { get; set; }
		public DynamicContentInfo DCInfoCache { get; set; }
		/// <summary>Receives the fetched index, for the caller's progress display.</summary>
		public EW3DownloadManager.EW3IndexDownloadInfo TargetIndexDownloadInfo { get; set; }
	}
}
