/*
 * Loads a video catalogue of categories, sub-categories and contents at startup from a cached JSON
 * file under the persistent data path and from a download, then keeps that cache current.
 * GetAppData parses the JSON through GetMasterData. When a newer online copy has the same backend
 * version, UpdatedData deletes the cached videos, thumbnails, folders and textures it replaces,
 * and the result is saved. Then onAppDataReady fires and LoadBackgroundTextures fetches one
 * background per primary category, one after another, caching each in its category folder.
 * ContentPath and the deletions use one layout: localPath, then category name, then sub-category
 * name, then the file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Root of the catalogue as written to the cache file; dateModified and backendVersion decide
/// whether a downloaded copy replaces it.
/// </summary>
[System.Serializable] public class MasterData
{
    public int backendVersion, dateModified;
    public PrimaryCategory[] primaryCategories;
    public MasterData(){}
    public MasterData(int b_Version, int date, PrimaryCategory[] p_categories)
    {
        this.backendVersion = b_Version;
        dateModified = date;
        this.primaryCategories = p_categories;
    }
}

[System.Serializable] public class PrimaryCategory 
{
    public string primaryCategoryName, skinUrl;
    public int skinDateModified, contentDateModified;
    public bool skinIsCurrent;
    public SubCategory[] subCategories;
    public PrimaryCategory() { }
    public PrimaryCategory(string name, string skinUrl, int skinDateModified, bool skinIsCurrent, SubCategory[] subs) 
    {
        this.primaryCategoryName = name;
        this.skinUrl = skinUrl; ;
        this.skinDateModified = skinDateModified;
        this.skinIsCurrent = skinIsCurrent;
        this.subCategories = subs;
    }
}

[System.Serializable] public class SubCategory 
{
    public string subCategoryName;
    public Content[] contents;
    public SubCategory() { }
    public SubCategory(string name, Content[] contents) 
    {
        this.subCategoryName = name;
        this.contents = contents;
    }
}

[System.Serializable] public class Content 
{
    public string videoName, videoUrl, thumbUrl, description;
    public int dateModified;
    public bool isCurrent, is360;
    public string[] tags;
    public Content() { }
    public Content(string name, string videoUrl, string thumbUrl, int dateModified, bool isCurrent, bool is360, string description, string[] tags) 
    {
        this.videoName = name;
        this.videoUrl = videoUrl;
        this.thumbUrl = thumbUrl;
        this.dateModified = dateModified;
        this.isCurrent = isCurrent;
        this.is360 = is360;
        this.description = description;
        this.tags = tags;
    }
}

public class AppData : MonoBehaviour 
{
    /// <summary>
    /// The getter first looks for a component already in the scene and creates a persistent
    /// GameObject carrying one only if none exists, so callers get an instance even before any
    /// Awake has run.
    /// </summary>
    private static AppData instance = null;
    public static AppData Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<AppData>();
                if (instance == null) {
                    var go = new GameObject();
                    go.name = "AppManager";
                    instance = go.AddComponent<AppData>();
                    
                    DontDestroyOnLoad(go);
                }
            }

            return instance;
        }
    }

    public event Action onAppDataReady;

    public MasterData currentData;
    public PrimaryCategory selectedCategory; //category selected in the main page
    public SubCategory selectedSubCategory; //category selected in the main page
    public Content selectedContent; //content selected in the sub-page
    /// <summary>
    /// Set in Awake and ending with a separator, so callers append folder and file names directly.
    /// </summary>
    [HideInInspector] public string localPath;
    [HideInInspector] public string appAddress = "https://content.example/PortfolioAppData/";

    /// <summary>
    /// Set only after the catalogue is built and onAppDataReady has run; background textures may
    /// still be loading at that point.
    /// </summary>
    [HideInInspector] public bool isInitialized; //indicates if all data has been initialized
    /// <summary>
    /// GetAppData replaces this with an array sized to the category count; slot i holds primary
    /// category i's texture and stays null until it loads.
    /// </summary>
    public Texture2D[] mainBackgrounds = new Texture2D[3]; //saved background image
    
    /// <summary>
    /// Needs all three selections set; for category "Travel", sub-category "Beaches" and video
    /// "Intro" it gives localPath + "Travel/Beaches/Intro.mp4", the same layout UpdatedData deletes
    /// from.
    /// </summary>
    public string ContentPath() 
    { 
        return localPath + selectedCategory.primaryCategoryName + "/" + selectedSubCategory.subCategoryName + "/" + selectedContent.videoName + ".mp4";
    }

    /// <summary>
    /// A second AppData destroys itself and returns before starting another load, so only the first
    /// instance reads and downloads the catalogue.
    /// </summary>
    void Awake() 
    {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
            return;
        }

        localPath = Application.persistentDataPath + "/";

        StartCoroutine(GetAppData());
    }

    /// <summary>
    /// The cached file is the current catalogue whenever it exists; the download is used directly
    /// only when there is no cached file, and otherwise it is kept as a candidate update.
    /// </summary>
    IEnumerator GetAppData() 
    {
        JsonData currentInfo = null;
        JsonData onlineInfo = null;

        
        //load data from the local file
        if (File.Exists(localPath + "PortfolioData.txt")) {
            Debug.Log("Reading local info");
            currentInfo = JsonMapper.ToObject(File.ReadAllText(localPath + "PortfolioData.txt"));
        }

        // With no network the request is skipped and only the cached file is used.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            using (WWW www = new WWW(appAddress + "PortfolioData.txt")) {
                yield return www;

                if (www.error != null) {
                    Debug.Log("ERROR: " + www.error);
                    yield return null;
                }

                if (www != null && www.isDone && www.error == null) {
                    // With no cached file the download itself becomes the catalogue; with one, the
                    // download is only compared against it.
                    if (currentInfo == null) {
                        currentInfo = JsonMapper.ToObject(www.text);
                    } else {
                        Debug.Log("Fetched online info");
                        onlineInfo = JsonMapper.ToObject(www.text);
                    }
                }
            }
        }

        // With nothing loaded (first launch offline, or the download failed) the catalogue is empty
        // and not saved, so the next launch fetches it again.
        currentData = currentInfo != null ? GetMasterData(currentInfo) : new MasterData(0, 0, new PrimaryCategory[0]);
        MasterData newData = null;

        // Writes the cache once, on the first load that produced data (for example, one that came
        // from the download), so later launches read it back above.
        if (!File.Exists(localPath + "PortfolioData.txt") && currentInfo != null) {
            SaveDataToFile(currentData);
        }
        
        //check for updates
        //if updates are found then save
        if (onlineInfo != null) {
            newData = GetMasterData(onlineInfo);
            // Example: cached dateModified 100, online 120, both backendVersion 2: the update is
            // applied and saved. If online has backendVersion 3, or dateModified 100, the cached
            // copy is kept unchanged.
            if (newData.dateModified > currentData.dateModified && newData.backendVersion == currentData.backendVersion) {
                Debug.Log("Found changes, updating...");
                currentData = UpdatedData(currentData, newData);
                SaveDataToFile(currentData);
            } else {
                Debug.Log("Local version is current");
            }
        }

        // Subscribers run before isInitialized is set and before any background texture has
        // loaded.
        if (onAppDataReady != null) {
            onAppDataReady();
        }

        isInitialized = true;
        mainBackgrounds = new Texture2D[currentData.primaryCategories.Length];
        // LoadBackgroundTextures indexes categories[0] straight away, so an empty list must not
        // start it.
        if (currentData.primaryCategories.Length != 0) {
            // Starts the chain at index 0; each step starts the next one.
            StartCoroutine(LoadBackgroundTextures(currentData.primaryCategories, 0));
        }
    }

    /// <summary>
    /// Builds the object tree by walking the JSON arrays by index into arrays pre-sized from the
    /// JSON counts. No key is checked for presence, so the input must carry every field read here,
    /// with an array (possibly empty) for categories, sub-categories, contents and tags.
    /// </summary>
    public MasterData GetMasterData(JsonData info)
    {
        int b_Version = (int)info["backendVersion"];
        int primaryCatCount = info["primaryCategories"].Count;

        int dateModified = (int)info["dateModified"];
        MasterData data = new MasterData(b_Version, dateModified, new PrimaryCategory[primaryCatCount]);
        for (int i = 0; i < primaryCatCount; i++) 
        {
            string pName = info["primaryCategories"][i]["primaryCategoryName"].ToString();
            string url = info["primaryCategories"][i]["skinUrl"].ToString();
            int skinDateModified = (int)info["primaryCategories"][i]["skinDateModified"];
            bool skinCurrent = (bool)info["primaryCategories"][i]["skinIsCurrent"];
            int subCatCount = info["primaryCategories"][i]["subCategories"].Count;

            PrimaryCategory primaryCat = new PrimaryCategory(pName, url, skinDateModified, skinCurrent, new SubCategory[subCatCount]);
            for (int j = 0; j < subCatCount; j++) 
            {
                string sName = info["primaryCategories"][i]["subCategories"][j]["subCategoryName"].ToString();
                int subCat_contentCount = info["primaryCategories"][i]["subCategories"][j]["contents"].Count;

                SubCategory subCat = new SubCategory(sName, new Content[subCat_contentCount]);
                // Kept in a local so the inner loop doesn't walk the full path again for every
                // field.
                JsonData contents = info["primaryCategories"][i]["subCategories"][j]["contents"];
                for (int p = 0; p < subCat_contentCount; p++) 
                {
                    string vName = contents[p]["videoName"].ToString();
                    string vUrl = contents[p]["videoUrl"].ToString();
                    string tUrl = contents[p]["thumbUrl"].ToString();
                    int dateMod = (int)contents[p]["dateModified"];
                    bool current = (bool)contents[p]["isCurrent"];
                    bool is360 = (bool)contents[p]["is360"];
                    string desc = contents[p]["description"].ToString();

                    int tag_Count = contents[p]["tags"].Count;
                    Content content = new Content(vName, vUrl, tUrl, dateMod, current, is360, desc, new string[tag_Count]);
                    for (int n = 0; n < tag_Count; n++)
                    {
                        string tag = contents[p]["tags"][n].ToString();
                        content.tags[n] = tag;
                    }

                    subCat.contents[p] = content;
                }
                primaryCat.subCategories[j] = subCat;
            }
            data.primaryCategories[i] = primaryCat;
        }
        return data;
    }

    /// <summary>
    /// Returns newData and deletes cached files on disk as a side effect. Primary categories are
    /// matched by name; one that only newData lists has no cached files to compare.
    /// </summary>
    public MasterData UpdatedData(MasterData oldData, MasterData newData)
    {
        //check existing subCategories and contents
        for (int i = 0; i < newData.primaryCategories.Length; i++)
        {
            PrimaryCategory oldCategory = Array.Find(oldData.primaryCategories, x => x.primaryCategoryName == newData.primaryCategories[i].primaryCategoryName);
            if (oldCategory == null)
                continue;
            // For each new sub-category the old category also has, videos whose dateModified rose
            // and videos dropped from it are deleted. Old sub-categories missing from the new
            // category lose their whole folder.
            for (int j = 0; j < newData.primaryCategories[i].subCategories.Length; j++)
            {
                SubCategory nSubCat = newData.primaryCategories[i].subCategories[j];

                //check if what's on the current is still new
                if (Array.Exists(oldCategory.subCategories, x => x.subCategoryName == nSubCat.subCategoryName))
                {                    
                    //get old sub category
                    SubCategory oldSubCat = Array.Find(oldCategory.subCategories, x => x.subCategoryName == nSubCat.subCategoryName);
                    //check for updated contents
                    for (int k = 0; k < nSubCat.contents.Length; k++)
                    {
                        Content nContent = nSubCat.contents[k];

                        //check if content still exists
                        if (Array.Exists(oldSubCat.contents, x => x.videoName == nContent.videoName))
                        {
                            Content oldContent = Array.Find(oldSubCat.contents, x => x.videoName == nContent.videoName);
                           
                            //check if the content's dateModified is newer
                            //delete the old file
                            if (nContent.dateModified > oldContent.dateModified)
                            {                                
                                Debug.Log("Updating Content: " + oldContent.videoName);
                                string old_path = localPath + newData.primaryCategories[i].primaryCategoryName + "/" + nSubCat.subCategoryName + "/" + oldContent.videoName + ".mp4";
                                // Each delete goes ahead only when the resolved path lies under
                                // localPath, so names containing ".." or rooted paths cannot reach
                                // files outside it.
                                if (IsInsideLocalPath(old_path) && File.Exists(old_path))
                                {
                                    Debug.Log("Removing old file: " + old_path);
                                    File.Delete(old_path);
                                }

                                //check for thumbnail
                                if (IsInsideLocalPath(old_path.Replace("mp4", "jpg")) && File.Exists(old_path.Replace("mp4", "jpg")))
                                    File.Delete(old_path.Replace("mp4", "jpg"));

                                //replace old content with new content
                                newData.primaryCategories[i].subCategories[j].contents[k] = nContent;
                            }                            
                        }
                    }

                    //delete the obsolete files
                    //search for the obsolete video in the old content list
                    for (int p = 0; p < oldSubCat.contents.Length; p++)
                    {
                        // An old video whose name no longer appears in the new sub-category.
                        if (!Array.Exists(nSubCat.contents, x => x.videoName == oldSubCat.contents[p].videoName))
                        {
                            Debug.Log("Found obsolete content: " + oldSubCat.contents[p].videoName);
                            string old_path = localPath + oldCategory.primaryCategoryName + "/" + oldSubCat.subCategoryName + "/" + oldSubCat.contents[p].videoName + ".mp4";
                            Debug.Log("removing old file: " + old_path);
                            if (IsInsideLocalPath(old_path) && File.Exists(old_path))
                            {
                                File.Delete(old_path);
                            }

                            //delete thumbnail as well
                            if (IsInsideLocalPath(old_path.Replace("mp4", "jpg")) && File.Exists(old_path.Replace("mp4", "jpg")))
                                File.Delete(old_path.Replace("mp4", "jpg"));
                        }
                    }
                }

                //check for category that were removed
                for (int k = 0; k < oldCategory.subCategories.Length; k++)
                {
                    // Sub-categories are matched by name; a folder is removed only if it exists.
                    if (!Array.Exists(newData.primaryCategories[i].subCategories, x => x.subCategoryName == oldCategory.subCategories[k].subCategoryName))
                    {
                        SubCategory obsolete = oldCategory.subCategories[k];
                        Debug.Log("Found obsolete category: " + obsolete.subCategoryName);
                        string folder_path = localPath + oldCategory.primaryCategoryName + "/" + obsolete.subCategoryName;
                        if (IsInsideLocalPath(folder_path) && Directory.Exists(folder_path))
                        {
                            DirectoryInfo di = new DirectoryInfo(folder_path);
                            // The recursive delete removes the folder together with every video
                            // and thumbnail still inside it.
                            di.Delete(true);
                        }
                    }
                }
            }
        }

        //check for texture change
        for (int i = 0; i < newData.primaryCategories.Length; i++)
        {
            // A newer skinDateModified deletes the cached texture; LoadBackgroundTextures
            // downloads only missing files, so this is what makes it fetch the new one.
            int newSkinDateModified = newData.primaryCategories[i].skinDateModified;
            // Matched by name, as above; a category new in the online data has no cached texture.
            PrimaryCategory oldCategory = Array.Find(oldData.primaryCategories, primaryCategory => primaryCategory.primaryCategoryName == newData.primaryCategories[i].primaryCategoryName);
            if (oldCategory == null)
                continue;
            int oldSkinDateModified = oldCategory.skinDateModified;

            //if checking for skin change
            if (newSkinDateModified > oldSkinDateModified)
            {
                string old_path = localPath + newData.primaryCategories[i].primaryCategoryName + "/" + newData.primaryCategories[i].primaryCategoryName + "_Texture.jpg";
                if (IsInsideLocalPath(old_path) && File.Exists(old_path))
                {
                    File.Delete(old_path);
                    Debug.Log("Deleting old texture: " + newData.primaryCategories[i].primaryCategoryName);
                }
            }
        }

        return newData;
    }

    /// <summary>
    /// Resolves both paths to absolute form and checks a prefix that ends with a separator.
    /// Example: with localPath "/data/app/", "/data/app/A/v.mp4" passes, "/data/app/../x.mp4"
    /// resolves to "/data/x.mp4" and fails, "/data/appX/v.mp4" fails because of the separator, and
    /// "/data/app" itself fails. The ordinal comparison is case-sensitive.
    /// </summary>
    private bool IsInsideLocalPath(string path)
    {
        char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(localPath) ? "." : localPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path).TrimEnd(separators);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Overwrites the whole cache file with the serialized tree; GetMasterData parses this format
    /// back on the next launch.
    /// </summary>
    void SaveDataToFile(MasterData data) 
    {
        Debug.Log("Saving updated data");
        
        //save the master data to a local file
        string dataString = JsonMapper.ToJson(data);
        File.WriteAllText(localPath + "PortfolioData.txt", dataString);
    }

    /// <summary>
    /// Raised only for index 0, once its texture has loaded or its download has failed.
    /// </summary>
    public event Action<int> onBackgroundTextureDownloadComplete;
    /// <summary>
    /// Handles one category per coroutine: downloads the texture if it isn't cached, loads it into
    /// mainBackgrounds, then starts the next index. Downloads therefore happen strictly in category
    /// order. The method indexes categories directly, so it needs at least one entry.
    /// </summary>
    IEnumerator LoadBackgroundTextures(PrimaryCategory[] categories, int currentCategory) 
    {
        string contentFolder = localPath + categories[currentCategory].primaryCategoryName;
        string texturePath = contentFolder + "/" + categories[currentCategory].primaryCategoryName + "_Texture.jpg";

        bool insideLocalPath = IsInsideLocalPath(texturePath);

        // The category folder must exist before the texture file is written into it.
        if (insideLocalPath && !Directory.Exists(contentFolder)) {
            Directory.CreateDirectory(contentFolder);
        }

        if (insideLocalPath && !File.Exists(texturePath)) {
            using (WWW www = new WWW(categories[currentCategory].skinUrl)) {
                yield return www;

                // Nothing is written on error, so the texture stays missing and a later launch
                // tries again.
                if (www.error != null) {
                    Debug.Log("Error: " + www.error);
                } else {
                    using (FileStream stream = new FileStream(texturePath, FileMode.Create)) {
                        stream.Write(www.bytes, 0, www.bytes.Length);
                    }
                }                
            }
        }

        //load the images available in local path
        if (insideLocalPath && File.Exists(texturePath)) 
        {            
            // The 2x2 size is only a placeholder; LoadImage replaces it with the image's own
            // dimensions.
            mainBackgrounds[currentCategory] = new Texture2D(2, 2, TextureFormat.RGB24, false);
            mainBackgrounds[currentCategory].LoadImage(File.ReadAllBytes(texturePath));
        }

        if (currentCategory == 0 && onBackgroundTextureDownloadComplete != null) {
            onBackgroundTextureDownloadComplete(currentCategory);
        }

        currentCategory++;
        // Stops after the last index; each step runs only after the previous one has finished its
        // download.
        if (currentCategory < categories.Length) {
            StartCoroutine(LoadBackgroundTextures(categories, currentCategory));
        }

        yield return null;
    }
}
