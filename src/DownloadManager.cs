/*
 * Downloads category textures, content thumbnails and videos into AppData.Instance.localPath as
 * coroutines, and checks target paths with IsInsideLocalPath before writing. Textures report
 * through onTexDownloadComplete. Videos are fetched as fixed-size byte ranges appended to one
 * file, then reported through onVideoDownloadComplete. Thumbnails load one at a time, each
 * coroutine starting the next, and appear on the GenerateMainUI buttons of the same GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadManager : MonoBehaviour {
	public static bool isDownloading = false;
	public float loadPercent;

	public event Action<PrimaryCategory> onTexDownloadComplete;
	public event Action onVideoDownloadComplete;

	private void Awake () {
		ServicePointManager.ServerCertificateValidationCallback =
			new System.Net.Security.RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
	}

	public IEnumerator DownloadTexture (PrimaryCategory category) {
		string url = category.skinUrl;
		string textureName = category.primaryCategoryName;

		Debug.Log (url);

		using (UnityWebRequest request = UnityWebRequest.GetTexture (url)) {
			yield return request.Send ();

			if (request.isError) {
				Debug.Log("error: " + request.error);
			} else {
				Texture2D outTex = DownloadHandlerTexture.GetContent (request);

				// The texture is decoded again from the raw response bytes into a fresh Texture2D,
				// which is then encoded to JPG for saving.
				Texture2D outTex2 = new Texture2D (outTex.width, outTex.height); 
				outTex2.LoadImage (request.downloadHandler.data);
				
				string filePath = AppData.Instance.localPath + textureName + "/" + textureName + "_Texture.jpg";
				if (!IsInsideLocalPath (filePath)) {
					Debug.Log ("error: invalid texture name " + textureName);
					yield break;
				}

				Debug.Log ("saving texture " + textureName);
				if (!Directory.Exists (AppData.Instance.localPath + textureName)) {
					Directory.CreateDirectory (AppData.Instance.localPath + textureName);
				}
				
				File.WriteAllBytes (filePath, outTex2.EncodeToJPG ());

				if (onTexDownloadComplete != null) onTexDownloadComplete (category);
			}
		}
	}

	public IEnumerator DownloadThumbnails (Content[] contents, string contentDirectory, int currentThumb) {
		// Each call handles a single index. A rejected path skips both download and display, but
		// the chain still moves on to the next index.
		bool thumbPathIsInside = IsInsideLocalPath (contentDirectory + contents [currentThumb].videoName + ".jpg");
		if (!thumbPathIsInside) {
			Debug.Log ("Error: invalid video name " + contents [currentThumb].videoName);
		}

		if (thumbPathIsInside && !File.Exists (contentDirectory + contents [currentThumb].videoName + ".jpg")) {
			using (WWW www = new WWW (contents [currentThumb].thumbUrl)) {

				yield return www;
				// A failed request, or a body containing "Failure", is treated as an error response
				// and not written to disk.
				if (www.error != null) {
					Debug.Log ("Error: " + www.error);
				} else if (www.text.Contains ("Failure")) {
					Debug.Log ("Error: " + www.text);
				} else {
					using (var image = new FileStream (contentDirectory + contents [currentThumb].videoName + ".jpg", FileMode.Create)) {
						image.Write (www.bytes, 0, www.bytes.Length);
					}
				}
			}
		}

		if (thumbPathIsInside && File.Exists (contentDirectory + contents [currentThumb].videoName + ".jpg")) {
			Texture2D thumbTexture2D = new Texture2D (2, 2);
			thumbTexture2D.LoadImage (File.ReadAllBytes (contentDirectory + contents [currentThumb].videoName + ".jpg"));

			Sprite thumbSprite = Sprite.Create (thumbTexture2D, new Rect (0, 0, thumbTexture2D.width, thumbTexture2D.height), Vector2.zero);

			gameObject.GetComponent<GenerateMainUI> ().contentButtons [currentThumb].GetComponent<UnityEngine.UI.Image> ().sprite = thumbSprite;
		}


		// The next thumbnail starts as a new coroutine, so downloads run strictly one after
		// another until contents is used up. contents must not be empty, because index 0 is read
		// first.
		currentThumb++;
		if (currentThumb < contents.Length) {
			StartCoroutine (DownloadThumbnails (contents, contentDirectory, currentThumb));
		}
		yield return null;
	}

	public IEnumerator DownloadVideo (Content content) {
		Debug.Log ("Downloading: " + content.videoUrl);

		isDownloading = true;
		int segmentSize = 20971520;
		int currentPosition = 0;

		string url = content.videoUrl;
		string filePath = AppData.Instance.ContentPath ();

		int contentLength = 0;
		// A rejected path or a failed HEAD request leaves contentLength at 0, so no segments are
		// fetched and completion still fires.
		if (IsInsideLocalPath (filePath)) {
			HttpWebRequest req = (HttpWebRequest) WebRequest.Create(url);
			req.Method = "HEAD";
			try {
				using (WebResponse resp = req.GetResponse ()) {
					int.TryParse(resp.Headers.Get("Content-Length"), out contentLength);
				}
			} catch (WebException e) {
				Debug.Log (e.Message);
			}
		} else {
			Debug.Log ("Invalid content path: " + filePath);
		}

		while (currentPosition < contentLength) {
			// Range ends are inclusive. For a 50,000,000-byte file the first requests ask for
			// bytes 0-20971519 and 20971520-41943039, and the last request's end is capped at
			// contentLength.
			var endByte = System.Math.Min (currentPosition + segmentSize - 1, contentLength);
			using (UnityWebRequest getSegment = UnityWebRequest.Get (url)) {
				getSegment.SetRequestHeader ("Range", "bytes=" + currentPosition + "-" + endByte);
				getSegment.Send ();

				while (!getSegment.isDone) {
					// Overall progress is the finished segments plus this segment's share times
					// its progress. At position 20971520 of 50,000,000 with the segment half done:
					// 0.419 + 0.419 × 0.5 ≈ 0.629.
					loadPercent = currentPosition / (float)contentLength + ((endByte - (float)currentPosition) / contentLength) * getSegment.downloadProgress;
					yield return null;
				}

				if (getSegment.isError) {
					// A failed segment would leave a gap, so the partial file is removed and the
					// download ends.
					Debug.Log (getSegment.error);
					File.Delete (filePath);
					break;
				} else {
					using (var stream = new FileStream (filePath, FileMode.Append)) {
						stream.Write (getSegment.downloadHandler.data, 0, getSegment.downloadHandler.data.Length);
					}
				}

				currentPosition += segmentSize;
			}
		}

		loadPercent = 0;
		isDownloading = false;
		// This is also reached after a failed segment breaks the loop, and the event carries no
		// arguments, so listeners cannot tell success from failure by it alone.
		onVideoDownloadComplete ();
		Debug.Log ("Download Complete");

		yield return null;
	}
		
	/// <summary>
	/// Resolves the path to its full form and requires it to start with localPath plus one trailing
	/// separator. This rejects "../" segments that escape the cache and sibling folders such as
	/// cache2 beside cache. An empty localPath means the working directory, and the comparison is
	/// ordinal and case-sensitive.
	/// </summary>
	private static bool IsInsideLocalPath (string path) {
		string localPath = AppData.Instance.localPath;
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (localPath) ? "." : localPath).TrimEnd ('/', '\\') + Path.DirectorySeparatorChar;
		return Path.GetFullPath (path).StartsWith (basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Fails at once on a host-name mismatch or a missing certificate, and accepts when there are
	/// no errors. With other policy errors, each chain status other than unknown revocation
	/// triggers a rebuild with online revocation checks that ignore unknown revocation. Any failed
	/// rebuild rejects the certificate.
	/// </summary>
	public bool MyRemoteCertificateValidationCallback (System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
		if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
			return false;
		}
		bool isOk = true;
		if (sslPolicyErrors != SslPolicyErrors.None) {
			for (int i = 0; i < chain.ChainStatus.Length; i++) {
				if (chain.ChainStatus [i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
					chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
					chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown | X509VerificationFlags.IgnoreRootRevocationUnknown;
					bool chainIsValid = chain.Build ((X509Certificate2)certificate);
					if (!chainIsValid) {
						isOk = false;
					}
				}
			}
		}
		return isOk;
	}
}
