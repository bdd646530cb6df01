using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Collections.Generic;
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
    static readonly string Root = Path.Combine(Path.GetTempPath(), "portfolio-tests");
    public readonly string Served = Folder(), Cache = Path.Combine(Folder(), "cache"), Url;
    readonly WebApplication server;

    public World()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        server = ContentServer.Start("--root", Served, "--urls", Url.TrimEnd('/'));
    }

    static string Folder() => Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString())).FullName;

    /// <summary>Writes a served file, or a cached one with cache: true; returns its full path.</summary>
    public string Write(string path, string text, bool cache = false) => Write(path, Encoding.UTF8.GetBytes(text), cache);

    public string Write(string path, byte[] bytes, bool cache = false)
    {
        string full = Path.Combine(cache ? Cache : Served, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
        return full;
    }

    /// <summary>An MP4 of ftyp and moov/mvhd boxes that lasts the given seconds.</summary>
    public static byte[] Video(int seconds)
    {
        // ftyp; moov holding mvhd: version and flags, creation, modification, timescale 1000 and
        // the duration, then 80 bytes left at zero.
        return Convert.FromHexString("0000001866747970" + "69736f6d0000020069736f6d6d703431" + "000000746d6f6f76" + "0000006c6d766864"
            + "000000000000000000000000000003e8" + ((uint)seconds * 1000).ToString("x8") + new string('0', 160));
    }

    /// <summary>Serves a sparse 1 GiB file: its download lasts long enough to act during it.</summary>
    public void Huge(string name)
    {
        using FileStream file = File.Create(Path.Combine(Served, name));
        file.SetLength(1L << 30);
    }

    /// <summary>Serves a catalogue of three categories, Tours with six subcategories, and their videos.</summary>
    public void Standard()
    {
        Write("PortfolioData.txt", Catalogue(1, 1, "Tours:City/Harbour@1,Bay360@1;Old_Town/Fort@1;Three/A@1;Four/B@1;Five/C@1;Six/D@1", "Events:Party/Cake@1", "Shop:Cars/Van@1"));
        foreach (string name in new[] { "Harbour", "Bay360", "Cake" }) Write(name + ".mp4", Video(10));
        foreach (string name in new[] { "Tours", "Events", "Shop" }) Write("skin-" + name + ".jpg", name + " skin");
        Write("Harbour.jpg", "harbour thumbnail");
    }

    /// <summary>Starts the example on this world; commands are separated by ';'.</summary>
    public App Start(params string[] settings) => new App(this, settings);

    /// <summary>Runs the example through the commands and returns what it printed. Scripts begin with
    /// wait 3: a fresh process's first catalogue fetch can take over a second on a busy machine.</summary>
    public App Run(string commands, params string[] settings)
    {
        App app = Start(settings);
        app.Send(commands);
        app.Finish();
        return app;
    }

    /// <summary>A catalogue: categories "name:sub/video@date,video@date;sub2/…", each skin at skin-name.jpg.</summary>
    public string Catalogue(int date, int backend, params string[] categories) => JsonSerializer.Serialize(new
    {
        backendVersion = backend,
        dateModified = date,
        primaryCategories = categories.Select(c => c.Split(':')).Select(c => new
        {
            primaryCategoryName = c[0], skinUrl = Url + "skin-" + c[0] + ".jpg", skinDateModified = date, skinIsCurrent = true,
            subCategories = c[1].Split(';').Select(s => s.Split('/', 2)).Select(s => new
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
        Directory.Delete(Path.GetDirectoryName(Cache), true);
    }
}

/// <summary>The example as its own process: one engine world with fresh static state.</summary>
public sealed class App
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    public Shown[] Shows;
    public string Output => output.ToString();

    public App(World world, string[] settings)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string arg in new[] { typeof(Program).Assembly.Location, "--content", world.Url, "--data", world.Cache }.Concat(settings)) info.ArgumentList.Add(arg);
        process = Process.Start(info);
        process.OutputDataReceived += (_, line) => { lock (output) output.AppendLine(line.Data); };
        process.ErrorDataReceived += (_, line) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    public void Send(string commands)
    {
        process.StandardInput.WriteLine(commands.Replace(';', '\n'));
        process.StandardInput.Flush();
    }

    public void Finish()
    {
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120000), "the example did not end");
        process.WaitForExit();
        Shows = Regex.Split(Output, "^scene ", RegexOptions.Multiline).Skip(1).Select(block => new Shown(block)).ToArray();
    }
}

/// <summary>One `show`: the scene and a line per active object, "Name: what is seen at (x, y, z)".</summary>
public sealed class Shown
{
    public readonly string Scene;
    readonly string[] lines;

    public Shown(string block)
    {
        lines = block.Split('\n');
        Scene = lines[0].Trim();
    }

    /// <summary>The first line of that name, or null when no such object is active.</summary>
    public string this[string name] => lines.FirstOrDefault(l => l.StartsWith(name + ": "));

    /// <summary>The first line named child after the line of name, as its icon after a button.</summary>
    public string After(string name, string child) => lines.SkipWhile(l => !l.StartsWith(name + ": ")).FirstOrDefault(l => l.StartsWith(child + ": "));

    public int Count(string name) => lines.Count(l => l.StartsWith(name + ": "));

    public float X(string name) => float.Parse(Regex.Match(this[name], @" at \((-?[\d.]+),").Groups[1].Value);
}
