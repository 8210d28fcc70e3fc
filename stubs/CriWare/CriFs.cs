// Stand-in for CRI File System: binders over CPK files (read here as zip archives; a file that is not one binds with no contents) and folders, loads through them, and installs that copy a file from its URL (System.Net.Http) or path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class CriFsBinder : IDisposable
{
    private sealed class Bind
    {
        public uint id;
        public int priority;
        public CriFsBinder owner;
        public string directory;
        public Dictionary<string, byte[]> entries;
    }

    private static readonly Dictionary<uint, Bind> binds = new Dictionary<uint, Bind>();
    private static uint lastId;

    public static void Unbind(uint bindId) { binds.Remove(bindId); }

    public static void SetPriority(uint bindId, int priority)
    {
        Bind b;
        if (binds.TryGetValue(bindId, out b)) b.priority = priority;
    }

    public void Dispose()
    {
        foreach (uint id in binds.Values.Where(b => b.owner == this).Select(b => b.id).ToList()) binds.Remove(id);
    }

    internal static uint NewId() { return ++lastId; }

    // Binds a CPK file; false when the file does not exist.
    internal bool BindCpk(uint id, string path)
    {
        if (!File.Exists(path)) return false;
        var entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        try
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using (var ms = new MemoryStream())
                    {
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        entries[Normalize(e.FullName)] = ms.ToArray();
                    }
                }
            }
        }
        catch (InvalidDataException)
        {
        }
        binds[id] = new Bind { id = id, owner = this, entries = entries };
        return true;
    }

    internal bool BindDirectory(uint id, string path)
    {
        if (!Directory.Exists(path)) return false;
        binds[id] = new Bind { id = id, owner = this, directory = path };
        return true;
    }

    // Reads a file through this binder's binds, highest priority first, then the newest bind.
    internal byte[] Read(string path)
    {
        string key = Normalize(path);
        foreach (Bind b in binds.Values.Where(x => x.owner == this).OrderByDescending(x => x.priority).ThenByDescending(x => x.id))
        {
            byte[] data;
            if (b.entries != null && b.entries.TryGetValue(key, out data)) return data;
            if (b.directory != null)
            {
                string full = Path.Combine(b.directory, key);
                if (File.Exists(full)) return File.ReadAllBytes(full);
            }
        }
        return null;
    }

    // Size in bytes of a file found through this binder, -1 when none is.
    public long GetFileSize(string path)
    {
        byte[] data = Read(path);
        return data != null ? data.Length : -1;
    }

    // Reads through the binder, or from the path itself (relative to StreamingAssets) when there is no binder.
    internal static byte[] Read(CriFsBinder binder, string path)
    {
        if (binder != null) return binder.Read(path);
        string full = CriWare.ResolvePath(path);
        return full != null && File.Exists(full) ? File.ReadAllBytes(full) : null;
    }

    private static string Normalize(string path) { return path.Replace('\\', '/').TrimStart('/'); }
}

public abstract class CriFsRequest : IDisposable
{
    private volatile bool done;
    private volatile string errorText;

    public bool isDone { get { return done; } }
    public string error { get { return errorText; } }

    protected void Finish(string error)
    {
        errorText = error;
        done = true;
    }

    public virtual void Stop()
    {
        if (!done) Finish("stopped");
    }

    public void Dispose() { Stop(); }

    public Coroutine WaitForDone(MonoBehaviour mb) { return mb.StartCoroutine(CheckDone()); }

    private IEnumerator CheckDone()
    {
        while (!done) yield return null;
    }
}

public class CriFsBindRequest : CriFsRequest
{
    public enum BindType { Cpk, Directory }

    public uint bindId { get; private set; }

    internal CriFsBindRequest(CriFsBinder binder, BindType type, string path)
    {
        bindId = CriFsBinder.NewId();
        string full = CriWare.ResolvePath(path);
        bool ok = binder != null && (type == BindType.Cpk ? binder.BindCpk(bindId, full) : binder.BindDirectory(bindId, full));
        Finish(ok ? null : "E2001:bind failed, no such " + (type == BindType.Cpk ? "file" : "folder") + " " + full);
    }
}

public class CriFsLoadFileRequest : CriFsRequest
{
    public byte[] bytes { get; private set; }

    internal CriFsLoadFileRequest(CriFsBinder binder, string path)
    {
        bytes = CriFsBinder.Read(binder, path);
        Finish(bytes != null ? null : "E2002:file not found " + path);
    }
}

public class CriFsLoadAssetBundleRequest : CriFsRequest
{
    public AssetBundle assetBundle { get; private set; }

    internal CriFsLoadAssetBundleRequest(CriFsBinder binder, string path)
    {
        byte[] bytes = CriFsBinder.Read(binder, path);
        if (bytes != null) assetBundle = AssetBundle.LoadFromMemory(bytes);
        Finish(assetBundle != null ? null : "E2002:file not found " + path);
    }
}

// Copies a file from an http(s) URL (its server name pointed as WWW.Hosts says) or a path to the destination; the copy is written beside it as ".tmp" and moved in place when whole.
public class CriFsInstallRequest : CriFsRequest
{
    private static readonly HttpClient http = new HttpClient();
    private readonly CancellationTokenSource cancel = new CancellationTokenSource();
    private volatile float progressValue;

    public readonly string sourcePath;
    public readonly string destinationPath;
    public float progress { get { return isDone && error == null ? 1f : progressValue; } }

    internal CriFsInstallRequest(CriFsBinder srcBinder, string srcPath, string dstPath)
    {
        sourcePath = srcPath;
        destinationPath = dstPath;
        Task.Run(() => Copy(srcBinder));
    }

    private async Task Copy(CriFsBinder srcBinder)
    {
        string tmp = destinationPath + ".tmp";
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationPath)));
            if (sourcePath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || sourcePath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using (HttpResponseMessage res = await http.GetAsync(WWW.Resolve(sourcePath), HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    if (!res.IsSuccessStatusCode)
                    {
                        Finish("E2003:install failed, HTTP " + (int)res.StatusCode + " " + sourcePath);
                        return;
                    }
                    long? total = res.Content.Headers.ContentLength;
                    using (Stream src = await res.Content.ReadAsStreamAsync(cancel.Token))
                    using (FileStream dst = File.Create(tmp))
                    {
                        var buffer = new byte[81920];
                        long copied = 0;
                        int n;
                        while ((n = await src.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            await dst.WriteAsync(buffer, 0, n, cancel.Token);
                            copied += n;
                            if (total > 0) progressValue = (float)copied / total.Value;
                        }
                    }
                }
            }
            else
            {
                byte[] data = CriFsBinder.Read(srcBinder, sourcePath);
                if (data == null)
                {
                    Finish("E2003:install failed, no such file " + sourcePath);
                    return;
                }
                File.WriteAllBytes(tmp, data);
            }
            File.Move(tmp, destinationPath, true);
            Finish(null);
        }
        catch (Exception e)
        {
            if (File.Exists(tmp)) File.Delete(tmp);
            if (!isDone) Finish("E2003:install failed, " + e.Message + " " + sourcePath);
        }
    }

    public override void Stop()
    {
        cancel.Cancel();
        base.Stop();
    }
}

public static class CriFsUtility
{
    public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
    {
        // Binds synchronously, so isDone is true at once; the real bind request finishes on later
        // frames.
        return new CriFsBindRequest(targetBinder, CriFsBindRequest.BindType.Cpk, srcPath);
    }

    public static CriFsBindRequest BindDirectory(CriFsBinder targetBinder, CriFsBinder srcBinder, string srcPath)
    {
        // srcBinder is ignored, so the path is always resolved by CriWare.ResolvePath; the real
        // call looks it up through srcBinder.
        return new CriFsBindRequest(targetBinder, CriFsBindRequest.BindType.Directory, srcPath);
    }

    public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path, int readUnitSize = 1024 * 1024)
    {
        // readUnitSize is ignored, and the request is already done on return, unlike the real
        // asynchronous load.
        return new CriFsLoadFileRequest(binder, path);
    }

    public static CriFsLoadAssetBundleRequest LoadAssetBundle(CriFsBinder binder, string path, int readUnitSize = 1024 * 1024)
    {
        // readUnitSize is ignored here too, and loading finishes before return, unlike the real
        // request.
        return new CriFsLoadAssetBundleRequest(binder, path);
    }

    public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath)
    {
        return new CriFsInstallRequest(srcBinder, srcPath, dstPath);
    }
}
