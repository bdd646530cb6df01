/*
 * Checks the rules the app keeps on error and edge paths: no selection while a video downloads,
 * and no caching of failed thumbnails. Names with .. segments must write nothing outside the
 * cache. It also covers the decisions of DownloadManager's certificate callback and the video
 * menu, which follows the yaw and fades with pitch.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Xunit;

/// <summary>The rules and error paths the app rests on.</summary>
public class RulesTests
{
    [Fact]
    public void SelectionsAreRefusedWhileAVideoDownloads()
    {
        using var world = new World();
        world.Standard();
        world.Huge("Harbour.mp4");
        // Category, subcategory and tile clicks made 0.1 s into the download must all be ignored;
        // the final Close cancels the download.
        App app = world.Run("wait 3;click Sub0;click Tile0;click PlayDownload;wait 0.1;click buttonEvents;click Sub1;click Tile1;wait 0.5;show;click Close");
        Shown shown = app.Shows[0];

        Assert.Contains("text=\"Downloading\"", shown["Status"]);
        Assert.Equal(shown.X("buttonTours"), shown.X("Underline"), 2);
        Assert.Contains("button=Pressed", shown["Sub0"]);
        Assert.Equal(shown.X("Tile0"), shown.X("ActionMenu"), 2);
        Assert.Contains("Harbour: About Harbour", shown["Description"]);
    }

    [Fact]
    public void ThumbnailAnswerHoldingFailureOrAnErrorIsNotCached()
    {
        using var world = new World();
        world.Standard();
        // Harbour's thumbnail answers with Failure text and Bay360's is not written here, so
        // neither may reach the cache and the first tile keeps the default sprite.
        world.Write("Harbour.jpg", "Failure: no thumbnail");
        App app = world.Run("wait 3;click Sub0;wait 0.5;show");

        Assert.False(File.Exists(Path.Combine(world.Cache, "Tours/City/Harbour.jpg")));
        Assert.False(File.Exists(Path.Combine(world.Cache, "Tours/City/Bay360.jpg")));
        Assert.Contains("sprite=default", app.Shows[0]["Tile0"]);
    }

    [Fact]
    public void NamesThatWouldLeaveTheCacheAreRefused()
    {
        using var world = new World();
        // A video named ../../../Escape and a category ../Out would resolve outside the cache;
        // both have served files, so only refusal keeps them out.
        world.Write("PortfolioData.txt", world.Catalogue(1, 1, "Tours:City/../../../Escape@1", "../Out:S/V@1"));
        world.Write("Escape.mp4", World.Video(10));
        world.Write("Escape.jpg", "thumbnail");
        world.Write("skin-../Out.jpg", "skin");
        world.Write("skin-Tours.jpg", "skin");
        App app = world.Run("wait 3;click Sub0;click Tile0;click PlayDownload;wait 1;show");

        Assert.Contains("\"../../../Escape\"", app.Shows[0].After("Tile0", "Label"));
        // The cache's parent may hold only the cache, and the cache only the catalogue and the
        // Tours folder.
        Assert.Equal(new[] { "cache" }, Directory.GetFileSystemEntries(Path.GetDirectoryName(world.Cache)).Select(Path.GetFileName));
        Assert.Equal(new[] { "PortfolioData.txt", "Tours" }, Directory.GetFileSystemEntries(world.Cache).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void CertificatePolicyRefusesNameMismatchAcceptsUnknownRevocationAndRefusesOtherErrors()
    {
        using RSA caKey = RSA.Create(2048), leafKey = RSA.Create(2048), forger = RSA.Create(2048);
        var caRequest = new CertificateRequest("CN=Test CA", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Marking the root as a CA lets chains to it build for the leaf.
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        X509Certificate2 ca = caRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(2));
        var leafRequest = new CertificateRequest("CN=127.0.0.1", leafKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        X509Certificate2 leaf = leafRequest.Create(ca, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1), new byte[] { 1 });
        // Same subject and issuer name as the leaf, but signed by an unrelated key, so its chain
        // fails on the signature.
        X509Certificate2 forged = leafRequest.Create(ca.SubjectName, X509SignatureGenerator.CreateForRSA(forger, RSASignaturePadding.Pkcs1),
            DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1), new byte[] { 2 });
        // Builds a chain that trusts only the test CA, with the given revocation mode; callers
        // read its ChainStatus.
        X509Chain Chain(X509Certificate2 certificate, X509RevocationMode revocation)
        {
            var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = revocation;
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(ca);
            chain.Build(certificate);
            return chain;
        }
        var manager = new GameObject("Downloads").AddComponent<DownloadManager>();
        bool Judge(X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors) =>
            manager.MyRemoteCertificateValidationCallback(null, certificate, chain, errors);

        // A name mismatch is refused even though the chain itself is good.
        Assert.False(Judge(leaf, Chain(leaf, X509RevocationMode.NoCheck), SslPolicyErrors.RemoteCertificateNameMismatch));
        // Online checking of certificates that carry no revocation source gives
        // RevocationStatusUnknown, which the callback must accept despite the chain error flag.
        X509Chain unknown = Chain(leaf, X509RevocationMode.Online);
        Assert.Contains(unknown.ChainStatus, s => s.Status == X509ChainStatusFlags.RevocationStatusUnknown);
        Assert.True(Judge(leaf, unknown, SslPolicyErrors.RemoteCertificateChainErrors));
        X509Chain badSignature = Chain(forged, X509RevocationMode.NoCheck);
        Assert.False(Judge(forged, badSignature, SslPolicyErrors.RemoteCertificateChainErrors));
        X509Certificate2 selfSigned = leafRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        // The custom store does not trust a self-signed leaf, so it is refused.
        Assert.False(Judge(selfSigned, Chain(selfSigned, X509RevocationMode.NoCheck), SslPolicyErrors.RemoteCertificateChainErrors));
        UnityEngine.Object.Destroy(manager.gameObject);
    }

    [Fact]
    public void VideoMenuKeepsWithinThirtyDegreesOfTheYawAcrossZeroAndFadesWithPitch()
    {
        using var world = new World();
        world.Standard();
        world.Write("Tours/City/Bay360.mp4", World.Video(30), cache: true);
        // At pitch -35, the menu is pulled to within 30 degrees of the yaw: 100 gives 70, then 10
        // gives 40, then 300 gives 330 across zero. Pitches -61, -40, -11 and -0.5 then give alpha
        // 0.5, 1, 0.5 and no canvas.
        App app = world.Run("wait 3;click Sub0;click Tile1;click PlayDownload;wait 1.5;look -35 100;wait 0.1;show;look -35 10;wait 0.1;show;look -35 300;wait 0.1;show;"
            + "look -61 0;wait 0.1;show;look -40 0;wait 0.1;show;look -11 0;wait 0.1;show;look -0.5 0;wait 0.1;show");

        Assert.Contains("yaw=70", app.Shows[0]["VideoMenu"]);
        Assert.Contains("yaw=40", app.Shows[1]["VideoMenu"]);
        Assert.Contains("yaw=330", app.Shows[2]["VideoMenu"]);
        Assert.Contains("alpha=0.50", app.Shows[3]["MenuCanvas"]);
        Assert.Contains("alpha=1.00", app.Shows[4]["MenuCanvas"]);
        Assert.Contains("alpha=0.50", app.Shows[5]["MenuCanvas"]);
        Assert.Null(app.Shows[6]["MenuCanvas"]);
    }
}
