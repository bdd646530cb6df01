using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One engine world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A content server on a free loopback port over a folder the test writes, and an empty cache.</summary>
public sealed class World : IDisposable
{
    public readonly string Served = Folder(), Cache = Folder(), Url;
    readonly WebApplication server;

    public World()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        server = ContentServer.Start("--root", Served, "--urls", Url.TrimEnd('/'));
    }

    static string Folder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portfolio-" + Guid.NewGuid())).FullName;

    /// <summary>Writes a served file, or a cached one with cache: true; returns its full path.</summary>
    public string Write(string path, string text, bool cache = false)
    {
        string full = Path.Combine(cache ? Cache : Served, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, text);
        return full;
    }

    /// <summary>A catalogue: categories "name:sub/video@date,video@date;sub2/…", each skin at skin-name.jpg.</summary>
    public string Catalogue(int date, int backend, params string[] categories) => JsonSerializer.Serialize(new
    {
        backendVersion = backend,
        dateModified = date,
        primaryCategories = categories.Select(c => c.Split(':')).Select(c => new
        {
            primaryCategoryName = c[0], skinUrl = Url + "skin-" + c[0] + ".jpg", skinDateModified = date, skinIsCurrent = true,
            subCategories = c[1].Split(';').Select(s => s.Split('/')).Select(s => new
            {
                subCategoryName = s[0],
                contents = s[1].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => v.Split('@')).Select(v => new
                {
                    videoName = v[0], videoUrl = Url + v[0] + ".mp4", thumbUrl = Url + v[0] + ".jpg", dateModified = int.Parse(v[1]),
                    isCurrent = true, is360 = v[0].EndsWith("360"), description = "About " + v[0], tags = new[] { "t" }
                })
            })
        })
    });

    /// <summary>Loads a scene holding only AppData on this world's server and cache.</summary>
    public AppData LoadApp()
    {
        Application.persistentDataPath = Cache;
        SceneManager.sceneBuilders["App"] = () => new GameObject("AppManager", typeof(AppData)).GetComponent<AppData>().appAddress = Url;
        SceneManager.LoadScene("App");
        Engine.Frame(0);
        return UnityEngine.Object.FindObjectOfType<AppData>();
    }

    /// <summary>Runs frames until the condition holds; fails after 10 s.</summary>
    public static void Until(Func<bool> condition)
    {
        for (var watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(2))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
            Engine.Frame(1 / 60f);
        }
    }

    public void Dispose()
    {
        foreach (GameObject go in Engine.Objects) UnityEngine.Object.Destroy(go);
        server.StopAsync().Wait();
        Directory.Delete(Served, true);
        Directory.Delete(Cache, true);
    }
}
