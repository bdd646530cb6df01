/*
 * Checks catalogue loading and cache upkeep by calling AppData and DownloadManager directly,
 * without command scripts. The cases are the first fetch, keeping a cached copy when the online
 * one has an older date or a different second Catalogue argument, and deleting the files of
 * changed or dropped videos when it is newer. Skin download and reuse are checked too, along with
 * refusing names that leave the cache. Each test polls with World.Until on a flag or a loaded
 * background.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The catalogue, its updates and the category skins, through AppData and DownloadManager.</summary>
public class CatalogueTests
{
    [Fact]
    public void FirstRunFetchesAndCachesTheCatalogue()
    {
        using var world = new World();
        AppData app = world.LoadApp();
        // With no catalogue served, loading still finishes, but with no categories and no file
        // written to the cache.
        World.Until(() => app.isInitialized);
        Assert.Empty(app.currentData.primaryCategories);
        Assert.False(File.Exists(Path.Combine(world.Cache, "PortfolioData.txt")));

        Object.Destroy(app.gameObject);
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1"));
        app = world.LoadApp();
        bool ready = false;
        // The handler is attached after LoadApp returns, so the ready event is expected to fire
        // later, while Until waits.
        app.onAppDataReady += () => ready = true;
        World.Until(() => app.isInitialized);

        Assert.True(ready);
        Assert.Equal("Harbour", app.currentData.primaryCategories[0].subCategories[0].contents[0].videoName);
        Assert.Contains("\"Harbour\"", File.ReadAllText(Path.Combine(world.Cache, "PortfolioData.txt")));
    }

    [Fact]
    public void CachedCopyIsReadAndAnOlderOnlineCopyLeavesIt()
    {
        using var world = new World();
        // The first Catalogue argument is the date, as dateModified shows below; an online 3
        // against a cached 5 must leave the cached file untouched.
        world.Write("PortfolioData.txt", world.Catalogue(3, 1, "Online:City/Harbour@1"));
        string cached = world.Write("PortfolioData.txt", world.Catalogue(5, 1, "Cached:City/Harbour@1"), cache: true);
        AppData app = world.LoadApp();
        World.Until(() => app.isInitialized);

        Assert.Equal("Cached", app.currentData.primaryCategories[0].primaryCategoryName);
        Assert.Contains("Cached", File.ReadAllText(cached));
    }

    /// <summary>Cached: Tours with City (Harbour, Bridge) and Old (Fort), their videos, thumbnails and skin.</summary>
    static string[] CacheOldCatalogue(World world)
    {
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1,Bridge@1;Old/Fort@1"), cache: true);
        world.Write("skin-Tours.jpg", "new skin");
        // The first five paths are the Harbour, Bridge and Fort files and the sixth is the cached
        // Tours skin, matching the files[..5] and files[5] checks.
        return new[]
        {
            world.Write("Tours/City/Harbour.mp4", "v", true), world.Write("Tours/City/Harbour.jpg", "t", true),
            world.Write("Tours/City/Bridge.mp4", "v", true), world.Write("Tours/City/Bridge.jpg", "t", true),
            world.Write("Tours/Old/Fort.mp4", "v", true), world.Write("Tours/Tours_Texture.jpg", "old skin", true),
        };
    }

    [Fact]
    public void NewerOnlineCopyDeletesChangedAndDroppedFiles()
    {
        using var world = new World();
        string[] files = CacheOldCatalogue(world);
        // Date 2 beats the cached 1: Harbour moves to version 2 while Bridge and all of Old are
        // dropped, so their files and the Old folder go and the skin is fetched anew.
        world.Write("PortfolioData.txt", world.Catalogue(2, 1, "Tours:City/Harbour@2", "Events:Party/Cake@1"));
        AppData app = world.LoadApp();
        World.Until(() => app.mainBackgrounds[0] != null);

        Assert.Equal(2, app.currentData.dateModified);
        Assert.All(files[..5], file => Assert.False(File.Exists(file), file));
        Assert.False(Directory.Exists(Path.Combine(world.Cache, "Tours/Old")));
        Assert.Equal("new skin", File.ReadAllText(files[5]));
        Assert.Contains("\"dateModified\":2", File.ReadAllText(Path.Combine(world.Cache, "PortfolioData.txt")));
    }

    [Fact]
    public void OnlineCopyOfAnotherBackendLeavesEverything()
    {
        using var world = new World();
        string[] files = CacheOldCatalogue(world);
        // A newer date but 2 instead of 1 as the second argument: nothing is replaced, deleted or
        // fetched again.
        world.Write("PortfolioData.txt", world.Catalogue(2, 2, "Tours:City/Harbour@2"));
        AppData app = world.LoadApp();
        World.Until(() => app.mainBackgrounds[0] != null);

        Assert.Equal(1, app.currentData.dateModified);
        Assert.All(files, file => Assert.True(File.Exists(file), file));
        Assert.Equal("old skin", File.ReadAllText(files[5]));
    }

    [Fact]
    public void SkinIsDownloadedOnceAndLoaded()
    {
        using var world = new World();
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1", "Events:Party/Cake@1"));
        world.Write("skin-Tours.jpg", "tours skin");
        world.Write("skin-Events.jpg", "events skin");
        AppData app = world.LoadApp();
        World.Until(() => app.mainBackgrounds[1] != null);
        Assert.Equal("events skin", System.Text.Encoding.UTF8.GetString(app.mainBackgrounds[1].EncodeToJPG()));
        Assert.Equal("tours skin", File.ReadAllText(Path.Combine(world.Cache, "Tours/Tours_Texture.jpg")));

        // With the served Tours skin gone, the second load can only take it from Tours_Texture.jpg
        // in the cache.
        File.Delete(Path.Combine(world.Served, "skin-Tours.jpg"));
        Object.Destroy(app.gameObject);
        app = world.LoadApp();
        World.Until(() => app.mainBackgrounds[1] != null);
        Assert.Equal("tours skin", System.Text.Encoding.UTF8.GetString(app.mainBackgrounds[0].EncodeToJPG()));
    }

    [Fact]
    public void DownloadTextureSavesASkinAndRefusesANameThatLeavesTheCache()
    {
        using var world = new World();
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1"));
        world.Write("skin.jpg", "skin");
        World.Until(() => world.LoadApp().isInitialized);
        var manager = new GameObject("Downloads").AddComponent<DownloadManager>();
        PrimaryCategory saved = null;
        manager.onTexDownloadComplete += category => saved = category;

        // ../Outside would put its folder beside the cache, so it must fire no completion and
        // create nothing, while Sea is saved as Sea/Sea_Texture.jpg.
        var outside = new PrimaryCategory("../Outside", world.Url + "skin.jpg", 1, true, new SubCategory[0]);
        var inside = new PrimaryCategory("Sea", world.Url + "skin.jpg", 1, true, new SubCategory[0]);
        bool finished = false;
        // Yielding each coroutine in turn runs the two downloads one after the other and sets
        // finished only after both.
        IEnumerator Both()
        {
            yield return manager.StartCoroutine(manager.DownloadTexture(outside));
            yield return manager.StartCoroutine(manager.DownloadTexture(inside));
            finished = true;
        }
        manager.StartCoroutine(Both());
        World.Until(() => finished);

        Assert.Same(inside, saved);
        Assert.Equal("skin", File.ReadAllText(Path.Combine(world.Cache, "Sea/Sea_Texture.jpg")));
        Assert.False(Directory.Exists(Path.Combine(world.Cache, "../Outside")));
    }
}
