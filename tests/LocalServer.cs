/*
 * Serves bytes on a free loopback port from a background thread. Each request's path, without its
 * leading slash, goes to `content`, and the body is written piece by piece with a pause between
 * pieces. Dispose closes the listener, which makes GetContext throw and ends the thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// A download server on a free port of 127.0.0.1: what `content` gives for a path (null: 404), sent in pieces of
// `piece` bytes with `pause(path)` milliseconds after each, so a download shows its progress.
sealed class LocalServer : IDisposable {
  readonly HttpListener http = new HttpListener();
  public readonly string Url;

  public LocalServer(Func<string, byte[]> content, Func<byte[], int> piece, Func<string, int> pause) {
    // Port 0 lets the system pick a free port; the probe then releases it for HttpListener.
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    Url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/";
    probe.Stop();
    http.Prefixes.Add(Url);
    http.Start();
    new Thread(() => {
      while (http.IsListening) {
        HttpListenerContext c;
        try { c = http.GetContext(); } catch (Exception) { return; }
        string name = c.Request.Url.AbsolutePath.Substring(1);
        try {
          byte[] data = content(name);
          if (data == null) c.Response.StatusCode = 404;
          else c.Response.ContentLength64 = data.Length;
          // n is at least 1, so the loop always advances. For 5 bytes in pieces of 3 it writes 3,
          // sleeps, writes 2 and does not sleep after the last piece; null data skips the loop and
          // gives a 404 with an empty body.
          for (int i = 0, n = data == null ? 1 : Math.Max(1, piece(data)); data != null && i < data.Length; i += n) {
            c.Response.OutputStream.Write(data, i, Math.Min(n, data.Length - i));
            c.Response.OutputStream.Flush();
            if (i + n < data.Length) Thread.Sleep(pause(name));
          }
          c.Response.Close();
        } catch (Exception) {
          // A failed write, such as when the client drops the connection, aborts the response.
          c.Response.Abort();
        }
      }
    }) { IsBackground = true }.Start();
  }

  public static byte[] File(string dir, string name) {
    string path = Path.Combine(dir, name);
    return System.IO.File.Exists(path) ? System.IO.File.ReadAllBytes(path) : null;
  }

  public void Dispose() { http.Close(); }
}
