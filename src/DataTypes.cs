using UnityEngine;

/// <summary>
/// Catalogue tree: MasterData holds primary categories, each with subcategories, each with video
/// contents.
/// </summary>
public class MasterData {
	public int backendVersion;
	public int dateModified;
	public PrimaryCategory[] primaryCategories;

	public MasterData (int newBackendVersion, int newDateModiefied, PrimaryCategory[] newPrimaryCategories){
		backendVersion = newBackendVersion;
		dateModified = newDateModiefied;
		primaryCategories = newPrimaryCategories;
	}
}

public class PrimaryCategory {
	public string primaryCategoryName;
	public string skinUrl;
	/// <summary>
	/// Paired with skinIsCurrent, this tracks whether the cached background texture matches the
	/// backend.
	/// </summary>
	public int skinDateModified;
	public bool skinIsCurrent;
	public SubCategory[] subCategories;

	public PrimaryCategory (string newPrimaryCategoryName, string newSkinUrl, int newSkinDateModified, bool newSkinIsCurrent, SubCategory[] newSubCategories) {
		primaryCategoryName = newPrimaryCategoryName;
		skinUrl = newSkinUrl;
		skinDateModified = newSkinDateModified;
		skinIsCurrent = newSkinIsCurrent;
		subCategories = newSubCategories;
	}
}
	
public class SubCategory {
	public string subCategoryName;
	public Content[] contents;

	public SubCategory (string newSubCategoryName, Content[] newContents) {
		subCategoryName = newSubCategoryName;
		contents = newContents;
	}
}

/// <summary>
/// One video entry. videoName also names the cached thumbnail and video files, so it must stay
/// inside the local path when joined.
/// </summary>
public class Content {
	public string videoName;
	public string videoUrl;
	public string thumbUrl;
	public int dateModified;
	public bool isCurrent;
	public bool is360;
	public string description;
	public string[] tags;

	/// <summary>
	/// newDateAdded is stored into dateModified.
	/// </summary>
	public Content (string newVidName, string newVidUrl, string newThumb, int newDateAdded, bool newIsCurrent, bool newIs360, string newDescr, string[] newTags) {
		videoName = newVidName;
		videoUrl = newVidUrl;
		thumbUrl = newThumb;
		dateModified = newDateAdded;
		isCurrent = newIsCurrent;
		is360 = newIs360;
		description = newDescr;
		tags = newTags;
	}
}
