/*
 * Tests engine-side code in-process. One test serves a bundle from a local HttpListener and drives
 * PrefetchedFile through prefetch, polling, persist and dismiss. The other points EngineSettings
 * at the repository's assets folder and reads LevelManager's level lists.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Zenmetor.AssetBundles.Internal;
using Xunit;

public class FrameworkTests
{
    // PrefetchedFile fetches a bundle into the download cache, checks it and persists it.
    [Fact]
    public void PrefetchedBundleIsDownloadedCheckedAndPersisted()
    {
        // Binding port 0 makes the OS pick a free port; the probe is released so HttpListener can
        // take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // 8 header bytes plus 100000 bytes gives a payload of 100008 bytes.
        byte[] bundle = Encoding.ASCII.GetBytes("UnityRaw" + new string('b', 100000));
        // Only one request is answered.
        listener.BeginGetContext(ar => { var c = listener.EndGetContext(ar); c.Response.ContentLength64 = bundle.Length; c.Response.OutputStream.Write(bundle, 0, bundle.Length); c.Response.Close(); }, null);

        // A unique name keeps a bundle cached by an earlier run from being reused.
        var file = new PrefetchedFile("http://127.0.0.1:" + port + "/pack" + System.Guid.NewGuid().ToString("N") + ".unity3d?v=2", 10000, null);
        file.Prefetch();
        // Polls at most 200 times at 50 ms, about 10 seconds.
        for (int i = 0; i < 200 && (file.result == PrefetchedFile.Result.Prefetching || file.result == PrefetchedFile.Result.Checking); i++)
            Thread.Sleep(50);
        listener.Stop();

        Assert.Equal(PrefetchedFile.Result.Ready, file.result);
        Assert.True(file.Persist());
        Assert.Equal(bundle, System.IO.File.ReadAllBytes(file.localPersistedFilename));
        file.Dismiss(true);
    }

    // LevelManager reads each difficulty's level list from its asset path through AssetBundles.
    [Fact]
    public void LevelManagerReadsItsLevelsThroughAssetBundles()
    {
        // Goes four levels up from the build output to the repository's assets folder.
        EngineSettings.AssetsFolder = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../assets"));
        LevelManager levels = LevelManager.Singleton ?? new GameObject("LevelManager").AddComponent<LevelManager>();
        Assert.Equal(new[] { "town", "village" }, levels.GetLevelConfigs(0)._levels.Select(l => l._level).Take(2));
    }
}
