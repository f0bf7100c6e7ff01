// Stand-in for UnityEngine's WWW (the engine is not rebuilt): http(s) downloads on a background task, file:// reads, versioned cache copies.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
  public class WWW : IDisposable, IYieldWait {
    static readonly HttpClient http = new HttpClient();
    readonly CancellationTokenSource cts = new CancellationTokenSource();
    volatile bool done;
    internal static int pending;
    volatile float mProgress;
    byte[] data;
    AssetBundle bundle;

    public string url { get; }
    public bool isDone => done;
    public float progress => mProgress;
    public string error { get; private set; }
    public byte[] bytes => data ?? Array.Empty<byte>();
    public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    public AssetBundle assetBundle => bundle ??= data == null ? null : AssetBundle.Parse(data);
    bool IYieldWait.keepWaiting => !done;

    public WWW(string url) : this(url, null) { }

    WWW(string url, string cacheFile) {
      this.url = url;
      Interlocked.Increment(ref pending);
      Task.Run(() => Fetch(cacheFile));
    }

    public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, Caching.FileFor(url, version));

    async Task Fetch(string cacheFile) {
      try {
        if (cacheFile != null && File.Exists(cacheFile)) data = await File.ReadAllBytesAsync(cacheFile, cts.Token);
        else {
          if (url.StartsWith("http://") || url.StartsWith("https://")) await Download();
          else if (url.StartsWith("file://")) data = await File.ReadAllBytesAsync(new Uri(url).LocalPath, cts.Token);
          else error = "Unsupported URL: " + url;
          if (cacheFile != null && data != null) {
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            await File.WriteAllBytesAsync(cacheFile, data);
          }
        }
      } catch (Exception e) {
        data = null;
        error = e is OperationCanceledException ? "Aborted" : e.Message;
      }
      mProgress = 1;
      done = true;
      Interlocked.Decrement(ref pending);
    }

    async Task Download() {
      using var resp = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token);
      if (!resp.IsSuccessStatusCode) { error = (int)resp.StatusCode + " " + resp.ReasonPhrase; return; }
      long total = resp.Content.Headers.ContentLength ?? -1;
      using var s = await resp.Content.ReadAsStreamAsync(cts.Token);
      var ms = new MemoryStream();
      var buf = new byte[65536];
      int n;
      while ((n = await s.ReadAsync(buf, cts.Token)) > 0) {
        ms.Write(buf, 0, n);
        if (total > 0) mProgress = Math.Min(0.99f, (float)ms.Length / total);
      }
      data = ms.ToArray();
    }

    public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) {
      // Any audio type other than Ogg Vorbis gives null in this stub, while Unity's WWW also reads
      // WAV and other formats.
      if (data == null || audioType != AudioType.OGGVORBIS) return null;
      try {
        using var r = new NVorbis.VorbisReader(new MemoryStream(data), true);
        return new AudioClip(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), (float)r.TotalTime.TotalSeconds);
      } catch (Exception) {
        return null;
      }
    }

    public void Dispose() {
      cts.Cancel();
      data = null;
      bundle = null;
    }
  }
}
