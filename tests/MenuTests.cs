/*
 * Checks the main menu through command scripts. It covers which primary category is underlined at
 * start and on return from a video, and filling the subcategory row with a change of background
 * skin. Scrolling that row with the arrows is checked too, along with tiles whose thumbnails are
 * cached once and the action menu placed over the chosen tile.
 */
using System.IO;
using Xunit;

/// <summary>The category rows, scrolling, subcategories and tiles, driven through the example.</summary>
public class MenuTests
{
    [Fact]
    public void PrimaryRowSelectsTheFirstCategoryThenTheRememberedOne()
    {
        using var world = new World();
        world.Standard();
        world.Write("Events/Party/Cake.mp4", World.Video(10), cache: true);
        // Escape in the player returns to Main, where Events, its first subcategory and the Cake
        // tile are expected to be chosen again.
        App app = world.Run("wait 3;show;click buttonEvents;click Sub0;click Tile0;click PlayDownload;wait 1.5;key Escape;wait 2;show");
        Shown first = app.Shows[0], back = app.Shows[^1];

        Assert.NotNull(first["buttonShop"]);
        Assert.Equal(first.X("buttonTours"), first.X("Underline"), 2);
        Assert.Equal("Main", back.Scene);
        Assert.Equal(back.X("buttonEvents"), back.X("Underline"), 2);
        Assert.Contains("button=Pressed", back["Sub0"]);
        Assert.Contains("\"Cake\"", back.After("Tile0", "Label"));
    }

    [Fact]
    public void ChoosingACategoryFillsTheRowAndChangesTheBackground()
    {
        using var world = new World();
        world.Standard();
        // Tours gets five subcategories, so Old_Town, shown as Old Town, comes second, and the
        // fifth lies outside the interactable part of the row.
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/Harbour@1;Old_Town/Fort@1;Three/A@1;Four/B@1;Five/C@1", "Events:Party/Cake@1", "Shop:Cars/Van@1", "Sale:Deals/Van@1"));
        world.Write("skin-Sale.jpg", "Sale skin");
        App app = world.Run("wait 3;click Sub0;click Tile0;show;gaze buttonEvents;wait 2.6;show;click buttonSale;wait 0.5;show");
        Shown tours = app.Shows[0], events = app.Shows[1], sale = app.Shows[2];

        Assert.Contains("\"Old Town\"", tours.After("Sub1", "Text"));
        Assert.Contains("collider=off", tours["Sub4"]);
        Assert.Contains("skin=Tours", tours["Background"]);
        Assert.Equal(events.X("buttonEvents"), events.X("Underline"), 2);
        Assert.Contains("\"Party\"", events.After("Sub0", "Text"));
        // Events has only Party, so there is no second subcategory, no tile and no description
        // before one is chosen, and Forward is disabled.
        Assert.Null(events["Sub1"]);
        Assert.Contains("skin=Events", events["Background"]);
        Assert.Contains("text=\"\"", events["Description"]);
        Assert.Null(events["Tile0"]);
        Assert.Contains("button=Disabled", events["Forward"]);
        Assert.Equal(sale.X("buttonSale"), sale.X("Underline"), 2);
        Assert.Contains("skin=Sale", sale["Background"]);
    }

    [Fact]
    public void ArrowsScrollTheRowAndDisableThemselvesAtItsEnds()
    {
        using var world = new World();
        world.Standard();
        // Three Forward clicks, the last refused; Back by gaze and click to the start; then two
        // Forward steps before switching category and back, each switch expected to reset the row.
        App app = world.Run("wait 3;click Forward;wait 0.5;click Forward;wait 0.5;show;click Forward;gaze Back;wait 2.5;click Back;wait 0.5;show;click Forward;wait 0.5;click Forward;wait 0.5;click buttonEvents;wait 0.5;show;click buttonTours;wait 0.5;show");
        Shown end = app.Shows[0], start = app.Shows[1];

        // Two steps move the strip by 1.82, so 0.91 each; the colliders show the interactable
        // window shifted two places, with Sub1 off and Sub5 on against Sub0 on and Sub4 off at the
        // start.
        Assert.Equal(start.X("SubStrip") - 1.82f, end.X("SubStrip"), 2);
        Assert.Contains("button=Disabled", end["Forward"]);
        Assert.Contains("collider=off", end["Sub1"]);
        Assert.Contains("collider=on", end["Sub5"]);
        Assert.Contains("Forward is not interactable", app.Output);
        Assert.Contains("button=Disabled", start["Back"]);
        Assert.Contains("collider=on", start["Sub0"]);
        Assert.Contains("collider=off", start["Sub4"]);
        foreach (Shown chosen in new[] { app.Shows[2], app.Shows[3] })
        {
            Assert.Equal(start.X("SubStrip"), chosen.X("SubStrip"), 2);
            Assert.Contains("button=Disabled", chosen["Back"]);
            Assert.Contains("collider=on", chosen["Sub0"]);
        }
    }

    [Fact]
    public void ChoosingASubcategoryFillsTheTilesAndCachesThumbnailsOnce()
    {
        using var world = new World();
        world.Standard();
        // The served Bay360 thumbnail differs from the cached one, so an unchanged cached text
        // shows there was no second download.
        world.Write("Bay360.jpg", "served");
        string cached = world.Write("Tours/City/Bay360.jpg", "cached", cache: true);
        App app = world.Run("wait 3;gaze Sub0;wait 2.6;show;click Sub1;wait 0.2;show");
        Shown city = app.Shows[0], old = app.Shows[1];

        Assert.Contains("button=Pressed", city["Sub0"]);
        Assert.Contains("\"Bay360\"", city.After("Tile1", "Label"));
        Assert.Contains("sprite=thumbnail", city["Tile0"]);
        Assert.Equal("harbour thumbnail", File.ReadAllText(Path.Combine(world.Cache, "Tours/City/Harbour.jpg")));
        Assert.Equal("cached", File.ReadAllText(cached));
        Assert.Contains("button=Normal", old["Sub0"]);
        Assert.Contains("button=Pressed", old["Sub1"]);
        Assert.Contains("\"Fort\"", old.After("Tile0", "Label"));
        Assert.Null(old["Tile1"]);
    }

    [Fact]
    public void ChoosingATileOpensTheActionMenuOnIt()
    {
        using var world = new World();
        world.Standard();
        world.Write("Tours/City/Bay360.mp4", World.Video(10), cache: true);
        // Harbour on Tile0 has no cached video while Bay360 on Tile1 has, so each menu shows
        // download or play and Delete off or on.
        App app = world.Run("wait 3;click Sub0;gaze Tile0;wait 2.6;show;click Tile1;show");
        Shown fresh = app.Shows[0], cached = app.Shows[1];

        Assert.Equal(fresh.X("Tile0"), fresh.X("ActionMenu"), 2);
        Assert.Contains("text=\"Harbour: About Harbour\"", fresh["Description"]);
        Assert.Contains("text=\"\"", fresh["Status"]);
        Assert.Contains("sprite=download", fresh.After("PlayDownload", "Icon"));
        Assert.Contains("collider=off", fresh["Delete"]);
        Assert.Equal(cached.X("Tile1"), cached.X("ActionMenu"), 2);
        Assert.Contains("text=\"Ready\"", cached["Status"]);
        Assert.Contains("sprite=play", cached.After("PlayDownload", "Icon"));
        Assert.Contains("collider=on", cached["Delete"]);
    }
}
