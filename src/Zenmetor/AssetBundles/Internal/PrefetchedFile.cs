/*
 * Downloads one remote file per instance into its own folder under a temporary cache root, then
 * checks it and can promote it to a persisted copy directly in that root. Prefetch starts a
 * background thread that sends a GET request. The response callback reserves space for the part
 * file and starts a chain of asynchronous 1448-byte reads, which collect in a 64 KiB buffer
 * written to disk each time it fills. A watchdog thread shares a lock-guarded Download object with
 * those callbacks: every callback resets its idle counter, and a long silence flags a timeout.
 * Callers poll result and progress, then call Persist or Dismiss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
	public class PrefetchedFile
	{
		/// <summary>
		/// Maximum size of each asynchronous read into Download.packet; a read may return fewer
		/// bytes.
		/// </summary>
		private const int PACKET_SIZE = 1448;
		/// <summary>
		/// Staging buffer capacity: received data reaches the file only in chunks of this size,
		/// plus one final partial chunk at the end of the stream.
		/// </summary>
		private const int BUFFER_SIZE = 65536;
		/// <summary>
		/// Prefetching and Checking are in-progress states and Ready is the success state; the
		/// failure states are set by DispatchException, MakeSure or the watchdog.
		/// </summary>
		public enum Result { Unknown = 0, Prefetching = 1, Timeout = 2, NotAvailableOnline = 3, NoFreeSpace = 4, BadInternetConnection = 5, Checking = 6, WrongChecksum = 7, WTF = 8, Ready = 9 };
		/// <summary>
		/// Fields keep their defaults (0 or null) when a header is missing or cannot be parsed, so
		/// a contentLength of 0 means the length is unknown.
		/// </summary>
		class Headers
		{
			public int statusCode = 0;
			public string entityTag = null;
			public long contentLength = 0;
			public string contentMD5 = null;
			public string server = null;
		}
		/// <summary>
		/// State shared by the response callback, the read callbacks and the watchdog thread; the
		/// watchdog fields are read and written only under watchdogLock. aggregatedPacketSize
		/// counts bytes received, and aggregatedBufferSize counts bytes written to the file.
		/// </summary>
		class Download
		{
			public byte[] packet;
			public int packetSize = 0;
			public int aggregatedPacketSize = 0;
			public byte[] buffer;
			public int bufferSize = 0;
			public int aggregatedBufferSize = 0;
			public HttpWebRequest httpWebRequest = null;
			public HttpWebResponse httpWebResponse = null;
			public Headers headers = null;
			public FileStream fileStream = null;
			public Stream httpWebResponseStream = null;
			public bool watchdogFiredTimeout = false;
			public bool watchdogShouldBeFinished = false;
			public bool watchdogShouldBeSuspended = false;
			/// <summary>
			/// Milliseconds since the last callback. MaintainWatchdog raises it in 500 ms steps and
			/// each callback resets it to 0.
			/// </summary>
			public int watchdogTimeout = 0;
			public System.Object watchdogLock = new System.Object();
			public Download()
			{
				packet = new byte[PACKET_SIZE];
				buffer = new byte[BUFFER_SIZE];
			}
		}
		class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				Logger.SetLoggerName("Package.AssetBundles.DownloadManager.PrefetchedFile");
			}
		}
		/// <summary>
		/// Backslashes are normalised and the trailing slash is removed, so the string.Format joins
		/// below produce exactly one separator.
		/// </summary>
		private static readonly string AGGREGATED_DIRECTORY = System.IO.Path.Combine(StorageManager.TemporaryCachePath, "INTERMEDIATEASSETBUNDLESCACHE").Replace('\\', '/').TrimEnd('/');
		/// <summary>
		/// Holds bare file names, not paths, shared by all instances;
		/// RemoveRecentlyUnusedPersistedFiles deletes every top-level file whose name is not listed
		/// here.
		/// </summary>
		private static IList<string> persistedFiles = new List<string>();
		/// <summary>
		/// Creates the cache root once per process. Failures are swallowed, so a missing root shows
		/// up later as failing file operations.
		/// </summary>
		static PrefetchedFile()
		{
			try
			{
				if(!System.IO.Directory.Exists(AGGREGATED_DIRECTORY))
				{
					System.IO.Directory.CreateDirectory(AGGREGATED_DIRECTORY);
				}
			}
			catch(System.Exception)
			{
			}
		}
		public string remoteURL { get; private set; }
		/// <summary>
		/// Points at the in-progress part file inside localDirectory, not at the persisted copy.
		/// </summary>
		public string localURL { get { return string.Format("file://{0}", localPartFilename); } }
		public string localPersistedFilename { get { return string.Format("{0}/{1}", AGGREGATED_DIRECTORY, localFilenameOnly); } }
		public int timeout { get; private set; }
		public int segmentCount { get; private set; }
		public int retryCount { get; private set; }
		/// <summary>
		/// Bytes received divided by Content-Length; it stays 0 until headers arrive or when the
		/// length is unknown. For example, 32768 bytes of 131072 gives 0.25.
		/// </summary>
		public float progress { get {
			// Current version of code does not support downloading by segments by sending separate url requests
			float progress = 0;
			Download download = downloadForProgress;
			if(download != null)
			{
				Headers headers = download.headers;
				int aggregatedPacketSize = download.aggregatedPacketSize;
				if(headers != null)
				{
					long contentLength = headers.contentLength;
					if(contentLength > 0)
					{
						progress = (float)aggregatedPacketSize / (float)contentLength;
					}
				}
			}
			return progress;
		} }
		public Result result { get; private set; }
		private string localFilenameOnly { get; set; }
		/// <summary>
		/// The folder is named after the file with dots turned into underscores, so pack.unity3d
		/// downloads into root/pack_unity3d and the folder name never equals the persisted file's
		/// name in the same root.
		/// </summary>
		private string localDirectory { get { return System.IO.Path.Combine(AGGREGATED_DIRECTORY, System.IO.Path.GetFileName(localFilenameOnly).Replace('.', '_')).Replace('\\', '/').TrimEnd('/'); } }
		private string localPartFilename { get { return string.Format("{0}/{1}", localDirectory, localFilenameOnly); } }
		/// <summary>
		/// Assigned by StartGetBody so that progress can read the live Download from the caller's
		/// thread.
		/// </summary>
		private Download downloadForProgress { get; set; }
		public PrefetchedFile(string url, int timeout, string filename)
		{
			remoteURL = url;
			this.timeout = timeout;
			segmentCount = 1;
			retryCount = 0;
			// Without an explicit filename, the last URL segment is used with any query cut off:
			// a/b.bundle?v=2 gives b.bundle.
			localFilenameOnly = filename ?? System.IO.Path.GetFileName(url.Contains("?") ? url.Remove(url.IndexOf("?")) : url);
			result = Result.Unknown;
		}
		/// <summary>
		/// Returns at once. An existing persisted copy makes the instance Ready with no network
		/// access; otherwise result must be polled until it leaves Prefetching or Checking.
		/// </summary>
		public void Prefetch()
		{
			// Current version of code does not support downloading by segments by sending separate url requests
			result = Result.Prefetching;
			if(System.IO.File.Exists(localPersistedFilename))
			{
				result = Result.Ready;
			}
			else
			{
				try
				{
					(new Thread(Start) {IsBackground = true}).Start();
				}
				catch(Exception exception)
				{
					DispatchException(null, exception);
				}
			}
		}
		/// <summary>
		/// Moves a finished part file to the persisted location after checking its first 8 bytes,
		/// then records its name. Returns true if the copy already existed; every failure,
		/// including an unknown header, gives false instead of throwing.
		/// </summary>
		public bool Persist()
		{
			bool result = false;
			if(System.IO.File.Exists(localPersistedFilename))
			{
				result = true;
			}
			else if(System.IO.File.Exists(localPartFilename))
			{
				try
				{
					using(System.IO.FileStream fileStream = System.IO.File.OpenRead(localPartFilename))
					{
						const int SIGNATURE_SIZE = 8;
						byte[] signature = new byte[SIGNATURE_SIZE];
						int actualSignatureSize = fileStream.Read(signature, 0, SIGNATURE_SIZE);
						if(SIGNATURE_SIZE == actualSignatureSize)
						{
							// The ASCII header picks the outcome: "UnityRaw" is moved, "UnityWeb"
							// stays in place and returns false, and anything else, or a file
							// shorter than 8 bytes, throws and is caught below.
							string signatureString = System.Text.Encoding.ASCII.GetString(signature);
							switch(signatureString)
							{
							case "UnityRaw": // http://forum.unity3d.com/viewtopic.php?t=211923
								result = true;
								break;
							case "UnityWeb": // http://forum.unity3d.com/viewtopic.php?t=211923
								result = false;
								break;
							default:
								// Currently WWW class returns identical error messages on all platforms except Windows Phone: "bundle should contain some asset bundle"
								throw new System.NotSupportedException("File " + localPartFilename + " is not detected as asset bundle");
							}
						}
						else
						{
							// Currently WWW class returns identical error messages on all platforms except Windows Phone: "bundle should contain some asset bundle"
							throw new System.NotSupportedException("File " + localPartFilename + " is not detected as asset bundle");
						}
					}
					if(result)
					{
						System.IO.File.Move(localPartFilename, localPersistedFilename);
						// Success is confirmed by checking the destination on disk.
						result = System.IO.File.Exists(localPersistedFilename);
					}
				}
				catch(System.Exception)
				{
				}
			}
			if(result)
			{
				// Only the name is stored, so entries match the names that
				// RemoveRecentlyUnusedPersistedFiles takes from the cache root.
				string persetedFilenameOnly = System.IO.Path.GetFileName(localPersistedFilename);
				if(false == persistedFiles.Contains(persetedFilenameOnly))
				{
					persistedFiles.Add(persetedFilenameOnly);
				}
			}
			return result;
		}
		public bool Dismiss()
		{
			return Dismiss(false);
		}
		/// <summary>
		/// Deletes the per-file folder and any partial data, and removes the persisted copy only
		/// when asked; returns false if a delete throws. DispatchException uses the one-argument
		/// form, so a failed download never removes a persisted file.
		/// </summary>
		public bool Dismiss(bool deletePersistedFile)
		{
			bool result = false;
			try
			{
				if(System.IO.Directory.Exists(localDirectory))
				{
					System.IO.Directory.Delete(localDirectory, true);
				}
				if(deletePersistedFile && System.IO.File.Exists(localPersistedFilename))
				{
					System.IO.File.Delete(localPersistedFilename);
				}
				result = true;
			}
			catch(System.Exception)
			{
			}
			return result;
		}
		/// <summary>
		/// Deletes the whole cache root, persisted files included. Returns false when the root was
		/// absent or could not be deleted.
		/// </summary>
		public static bool CleanLocalRepository()
		{
			bool result = false;
			try
			{
				if(System.IO.Directory.Exists(AGGREGATED_DIRECTORY))
				{
					System.IO.Directory.Delete(AGGREGATED_DIRECTORY, true);
					result = true;
				}
			}
			catch(System.Exception)
			{
			}
			return result;
		}
		/// <summary>
		/// After this, the next RemoveRecentlyUnusedPersistedFiles deletes every persisted file
		/// unless Persist is called again for the ones still needed.
		/// </summary>
		public static void DiscardPersistedFiles()
		{
			persistedFiles.Clear();
		}
		public static void RemoveRecentlyUnusedPersistedFiles()
		{
			try
			{
				// Only top-level files are listed, so per-file download folders and their part
				// files are left alone.
				string[] files = System.IO.Directory.GetFiles(AGGREGATED_DIRECTORY, "*", System.IO.SearchOption.TopDirectoryOnly);
				foreach(string file in files)
				{
					try
					{
						string filenameOnly = System.IO.Path.GetFileName(file);
						if(System.IO.File.Exists(file) && false == persistedFiles.Contains(filenameOnly))
						{
							System.IO.File.Delete(file);
						}
					}
					catch(Exception exception)
					{
						Logging.Warn("RemoveUnusedData - Caught exception:\n\n{0}\n\n", exception.ToString());
					}
				}
			}
			catch(Exception)
			{
			}
		}
		private void Start()
		{
			StartGetBody();
		}
		private HttpWebRequest CreateHttpWebRequest()
		{
			try
			{
				WebRequest webRequest = System.Net.WebRequest.Create(remoteURL);
				if(webRequest is HttpWebRequest)
				{
					HttpWebRequest httpWebRequest = (HttpWebRequest)webRequest;
					// Redirects are not followed, so a 3xx status ends up in the status check and
					// gives NotAvailableOnline. A request type other than HTTP, such as file, is
					// refused below.
					httpWebRequest.AllowAutoRedirect = false;
					httpWebRequest.KeepAlive = false;
					httpWebRequest.Headers["Accept-Encoding"] = "identity";
					httpWebRequest.AutomaticDecompression = DecompressionMethods.None;
					return httpWebRequest;
				}
				string exception = string.Format("{0} does not implement request for header to \"{1}\" by use of {2}", GetType().Name, remoteURL, webRequest.GetType().Name);
				throw new System.NotImplementedException(exception);
			}
			catch(Exception)
			{
				throw;
			}
		}
		/// <summary>
		/// Each header is read in its own try block, so a missing or non-numeric Content-Length
		/// leaves only that field at 0.
		/// </summary>
		private Headers GetResponseHeaders(HttpWebResponse httpWebResponse)
		{
			Headers headers = new Headers();
			if(httpWebResponse != null)
			{
				try
				{
					headers.statusCode = (int)httpWebResponse.StatusCode;
				}
				catch
				{
				}
				try
				{
					headers.entityTag = httpWebResponse.Headers[HttpResponseHeader.ETag];
				}
				catch
				{
				}
				try
				{
					headers.contentLength = long.Parse(httpWebResponse.Headers[HttpResponseHeader.ContentLength]);
				}
				catch
				{
				}
				try
				{
					headers.contentMD5 = httpWebResponse.Headers[HttpResponseHeader.ContentMd5];
				}
				catch
				{
				}
				try
				{
					headers.server = httpWebResponse.Headers[HttpResponseHeader.Server];
				}
				catch
				{
				}
			}
			return headers;
		}
		/// <summary>
		/// Closes whatever the download opened, deletes the partial folder and maps the failure to
		/// a result. A fired watchdog gives BadInternetConnection. Otherwise, no exception means
		/// the server answered unusably (NotAvailableOnline), an IOException with no inner
		/// exception is treated as a disk problem (NoFreeSpace), and anything else gives
		/// BadInternetConnection.
		/// </summary>
		private void DispatchException(Download download, Exception exception)
		{
			Result typedResult = Result.Unknown;
			if(download != null)
			{
				lock(download.watchdogLock)
				{
					download.watchdogShouldBeFinished = true;
				}
				if(download.fileStream != null)
				{
					try
					{
						download.fileStream.Close();
					}
					catch(Exception)
					{
					}
				}
				if(download.httpWebResponseStream != null)
				{
					try
					{
						download.httpWebResponseStream.Close();
					}
					catch(Exception)
					{
					}
				}
				if(download.httpWebResponse != null)
				{
					try
					{
						download.httpWebResponse.Close();
					}
					catch(Exception)
					{
					}
				}
				if(download.watchdogFiredTimeout)
				{
					typedResult = Result.BadInternetConnection;
				}
			}
			Dismiss();
			if(Result.Unknown == typedResult)
			{
				if(exception == null)
				{
					typedResult = Result.NotAvailableOnline;
				}
				else if(exception is System.IO.IOException && exception.InnerException == null)
				{
					typedResult = Result.NoFreeSpace;
				}
				else
				{
					typedResult = Result.BadInternetConnection;
				}
			}
			result = typedResult;
		}
		/// <summary>
		/// Sleeps 500 ms per tick. With timeout 3000 and no callbacks, the counter reaches 3500 on
		/// the seventh tick; that exceeds the limit, so the download is flagged and the thread
		/// exits.
		/// </summary>
		private void MaintainWatchdog(object obj)
		{
			Download download = (Download)obj;
			while(true)
			{
				System.Threading.Thread.Sleep(500);
				lock(download.watchdogLock)
				{
					if(download.watchdogShouldBeFinished)
					{
						return;
					}
					// Suspension covers local disk work such as reserving space and flushing the
					// buffer, so slow file I/O does not count as a stalled connection.
					if(false == download.watchdogShouldBeSuspended)
					{
						// Clamps instead of overflowing, so a very large timeout cannot wrap the
						// counter negative.
						if(download.watchdogTimeout <= (int.MaxValue - 500))
						{
							download.watchdogTimeout += 500;
						}
						else
						{
							download.watchdogTimeout = int.MaxValue;
						}
						if(download.watchdogTimeout > timeout)
						{
							// Aborting the request completes the pending callback, which sees
							// the flag, tells this thread to finish and dispatches the failure.
							download.watchdogFiredTimeout = true;
							result = Result.Timeout;
							try
							{
								download.httpWebRequest.Abort();
							}
							catch(Exception)
							{
							}
							return;
						}
					}
				}
			}
		}
		private void StartGetBody()
		{
			Download download = null;
			try
			{
				HttpWebRequest httpWebRequest = CreateHttpWebRequest();
#pragma warning disable 0618
				httpWebRequest.Method = "GET";
#pragma warning restore
				download = new Download();
				download.httpWebRequest = httpWebRequest;
				downloadForProgress = download;
				(new Thread(MaintainWatchdog) {IsBackground = true}).Start(download);
				httpWebRequest.BeginGetResponse(GetBodyResponse, download);
			}
			catch(Exception exception)
			{
				DispatchException(download, exception);
			}
		}
		private void GetBodyResponse(IAsyncResult asyncResult)
		{
			Download download = null;
			try
			{
				// A lambda holds this logic so that normal responses and error responses carried
				// by a WebException go through the same status check.
				Action<HttpWebResponse> responseCallback = (HttpWebResponse httpWebResponse) =>
				{
					download.headers = GetResponseHeaders(download.httpWebResponse);
					bool appropriateStatusCode = false;
					if(download.headers != null)
					{
						switch(download.headers.statusCode)
						{
						// Only these success codes continue. Any other code, including 0 when the
						// status could not be read, leads to DispatchException with no exception.
						case (int)HttpStatusCode.OK:
						case (int)HttpStatusCode.Created:
						case (int)HttpStatusCode.Accepted:
						case (int)HttpStatusCode.NonAuthoritativeInformation:
						case (int)HttpStatusCode.PartialContent:
							appropriateStatusCode = true;
							break;
						default:
							break;
						}
					}
					bool watchdogFiredTimeout = false;
					// A fired flag tells the watchdog to exit; otherwise the response counts as
					// activity and the idle count restarts.
					lock(download.watchdogLock)
					{
						watchdogFiredTimeout = download.watchdogFiredTimeout;
						if(watchdogFiredTimeout)
						{
							download.watchdogShouldBeFinished = true;
						}
						else
						{
							download.watchdogTimeout = 0;
						}
					}
					if(appropriateStatusCode && false == watchdogFiredTimeout && download.httpWebRequest.HaveResponse)
					{
						if(false == System.IO.Directory.Exists(localDirectory))
						{
							System.IO.Directory.CreateDirectory(localDirectory);
						}
						download.fileStream = new System.IO.FileStream(localPartFilename, System.IO.FileMode.Create);
						// Setting the length first reserves the whole file while the watchdog is
						// paused. The file is then reopened with FileMode.Open, so writes start at
						// offset 0 over the reserved space.
						if(download.headers.contentLength > 0)
						{
							// fast allocation to prevent fragmentation of single content stream
							try
							{
								lock(download.watchdogLock)
								{
									download.watchdogShouldBeSuspended = true;
								}
								download.fileStream.SetLength(download.headers.contentLength); // allocation
								download.fileStream.Flush();
								download.fileStream.Close();
								download.fileStream = null;
							}
							finally // in case of possible exceptions
							{
								lock(download.watchdogLock)
								{
									download.watchdogShouldBeSuspended = false;
								}
							}
							download.fileStream = new System.IO.FileStream(localPartFilename, System.IO.FileMode.Open); // re-open file stream
						}
						download.httpWebResponseStream = download.httpWebResponse.GetResponseStream();
						// Starts the read chain: each GetBodyStream completion issues the next
						// BeginRead until a read returns 0.
						download.httpWebResponseStream.BeginRead(download.packet, 0, PACKET_SIZE, GetBodyStream, download);
					}
					else
					{
						DispatchException(download, null);
					}
				};
				try
				{
					download = (Download)asyncResult.AsyncState;
					download.httpWebResponse = (HttpWebResponse)download.httpWebRequest.EndGetResponse(asyncResult);
					responseCallback(download.httpWebResponse);
				}
				catch(Exception exception)
				{
					bool exceptionHandled = false;
					if(exception is WebException)
					{
						WebException webException = (WebException)exception;
						switch(webException.Status)
						{
						// A ProtocolError still carries the server's response, so the response is
						// sent through the status check instead of being treated as a network
						// failure.
						case WebExceptionStatus.ProtocolError:
							// currently windows phone is not capable to work with respoonses with no end. It treats redirect as an exception
							exceptionHandled = true;
							download.httpWebResponse = (HttpWebResponse)webException.Response;
							responseCallback(download.httpWebResponse); // retry
							break;
						}
					}
					if(false == exceptionHandled)
					{
						throw;
					}
				}
			}
			catch(Exception exception)
			{
				DispatchException(download, exception);
			}
		}
		/// <summary>
		/// A positive byte count is appended to the buffer and the next read is issued. A count of
		/// 0 marks the end of the stream: the remainder is flushed, streams are closed, the
		/// watchdog is stopped and MakeSure checks the file.
		/// </summary>
		private void GetBodyStream(IAsyncResult asyncResult)
		{
			Download download = null;
			try
			{
				download = (Download)asyncResult.AsyncState;
				download.packetSize = download.httpWebResponseStream.EndRead(asyncResult);
				bool watchdogFiredTimeout = false;
				lock(download.watchdogLock)
				{
					watchdogFiredTimeout = download.watchdogFiredTimeout;
					if(watchdogFiredTimeout)
					{
						download.watchdogShouldBeFinished = true;
					}
					else
					{
						download.watchdogTimeout = 0;
					}
				}
				if(false == watchdogFiredTimeout)
				{
					if(download.packetSize > 0)
					{
						try
						{
							lock(download.watchdogLock)
							{
								download.watchdogShouldBeSuspended = true;
							}
							// Copies as much of the packet as fits. Example: bufferSize 65000 and
							// packetSize 1448 leave 536 bytes of room, so the full buffer is
							// written and the other 912 bytes start the next buffer.
							int copyingPacketSize = ((download.bufferSize + download.packetSize) <= BUFFER_SIZE ? download.packetSize : (BUFFER_SIZE - download.bufferSize));
							Array.Copy(download.packet, 0, download.buffer, download.bufferSize, copyingPacketSize);
							download.bufferSize += copyingPacketSize;
							if(download.bufferSize == BUFFER_SIZE)
							{
								download.fileStream.Write(download.buffer, 0, download.bufferSize);
								download.fileStream.Flush();
								download.aggregatedBufferSize += download.bufferSize;
								download.bufferSize = 0;
								if(copyingPacketSize < download.packetSize)
								{
									int restPacketSize = (download.packetSize - copyingPacketSize);
									Array.Copy(download.packet, copyingPacketSize, download.buffer, 0, restPacketSize);
									download.bufferSize = restPacketSize;
								}
							}
							download.aggregatedPacketSize += download.packetSize;
						}
						finally // in case of possible exceptions
						{
							lock(download.watchdogLock)
							{
								download.watchdogShouldBeSuspended = false;
							}
						}
						// The next read is issued after the suspension ends, so the watchdog times
						// the wait for the network.
						download.httpWebResponseStream.BeginRead(download.packet, 0, PACKET_SIZE, GetBodyStream, download);
					}
					else
					{
						try
						{
							lock(download.watchdogLock)
							{
								download.watchdogShouldBeSuspended = true;
							}
							if(download.bufferSize > 0)
							{
								download.fileStream.Write(download.buffer, 0, download.bufferSize);
								download.fileStream.Flush();
								download.aggregatedBufferSize += download.bufferSize;
								download.bufferSize = 0;
							}
							download.fileStream.Close();
							download.fileStream = null;
							if(download.httpWebResponseStream != null)
							{
								try
								{
									download.httpWebResponseStream.Close();
								}
								catch(Exception)
								{
								}
							}
							if(download.httpWebResponse != null)
							{
								try
								{
									download.httpWebResponse.Close();
								}
								catch(Exception)
								{
								}
							}
							lock(download.watchdogLock)
							{
								download.watchdogShouldBeFinished = true;
							}
						}
						finally // in case of possible exceptions
						{
							lock(download.watchdogLock)
							{
								download.watchdogShouldBeSuspended = false;
							}
						}
						MakeSure(download);
					}
				}
				else
				{
					DispatchException(download, null);
				}
			}
			catch(Exception exception)
			{
				DispatchException(download, exception);
			}
		}
		/// <summary>
		/// Returns the digest as 32 lowercase hex characters, or null if the file cannot be read;
		/// MakeSure skips a comparison when it gets null.
		/// </summary>
		private string ComputeMD5()
		{
			string md5String = null;
			try
			{
				using(FileStream fileStream = new FileStream(localPartFilename, FileMode.Open))
				{
					MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider();
					byte[] md5Bytes = mD5.ComputeHash(fileStream);
					md5String = string.Empty;
					foreach(byte md5Byte in md5Bytes)
					{
						md5String += md5Byte.ToString("x2").ToLower();
					}
				}
			}
			catch(Exception)
			{
				md5String = null;
			}
			return md5String;
		}
		/// <summary>
		/// Checks run in order and stop at the first mismatch: bytes written against a known
		/// Content-Length, then Content-MD5 against the digest in base64 or hex, then, for the AmazonS3 server,
		/// the ETag against the digest in double quotes. A missing header skips its check, and the
		/// hash is computed at most once.
		/// </summary>
		private void MakeSure(Download download)
		{
			result = Result.Checking;
			if(download.headers.contentLength > 0 && download.headers.contentLength != download.aggregatedBufferSize)
			{
				result = Result.WrongChecksum;
				return;
			}
			string md5String = null;
			if(download.headers.contentMD5 != null)
			{
				md5String = md5String ?? ComputeMD5();
				if(md5String != null && download.headers.contentMD5.ToLower() != md5String.ToLower() && download.headers.contentMD5.Trim() != Convert.ToBase64String(Convert.FromHexString(md5String)))
				{
					result = Result.WrongChecksum;
					return;
				}
			}
			if(download.headers.server == "AmazonS3" && download.headers.entityTag != null)
			{
				md5String = md5String ?? ComputeMD5();
				if(md5String != null && download.headers.entityTag.ToLower() != string.Format("\"{0}\"", md5String.ToLower()))
				{
					result = Result.WrongChecksum;
					return;
				}
			}
			result = Result.Ready;
		}
	}
}
