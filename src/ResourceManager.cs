using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads what the game reads from its asset bundles. Here everything goes through
/// Resources.Load, which finds only the data files of Resources/ (text assets such as event
/// scripts); there are no prefabs or models, so a prefab asked for is a blank placeholder: a
/// GameObject named after it, with the components the code expects on it (prefabComponents), kept
/// under an inactive root as a prefab asset is kept out of the scene.
/// </summary>
public partial class ResourceManager
{
    public static ResourceManager instance = new ResourceManager();

    /// <summary>
    /// The components the game's code looks for on a prefab, by prefab name; a placeholder gets them.
    /// </summary>
    public static readonly Dictionary<string, Type[]> prefabComponents = new Dictionary<string, Type[]>
    {
        // GameGUI takes the tile destination mark's animator from it.
        { "DestinationMark", new Type[] { typeof(tk2dSpriteAnimator) } },
    };

    public const string NightmareNPCPrefabPath = "/Resources/Character/NPC";
    public const string NightmareNPCPrefabName = "NightmareNPC";

    /// <summary>
    /// Resources loaded with isCache, by their path under Resources/.
    /// </summary>
    private static readonly Dictionary<string, UnityEngine.Object> loadedResources = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// The placeholder prefabs made so far, by their path under Resources/.
    /// </summary>
    private static readonly Dictionary<string, GameObject> placeholderPrefabs = new Dictionary<string, GameObject>();

    private static GameObject prefabRoot;

    /// <summary>
    /// The object RestoreShader was last called for, and how many times it was called.
    /// </summary>
    public static GameObject lastShaderRestoredObject;
    public static int shaderRestoreCount;

    /// <summary>
    /// Whether the lobby character's effects are shown. A tooltip over the lobby hides them
    /// (RequestDeactiveLobbyCharacterEffect) until it closes (RequestActiveLobbyCharacterEffect).
    /// </summary>
    public bool isActiveLobbyCharacterEffect = true;

    public void RequestActiveLobbyCharacterEffect()
    {
        isActiveLobbyCharacterEffect = true;
    }

    public void RequestDeactiveLobbyCharacterEffect()
    {
        isActiveLobbyCharacterEffect = false;
    }

    /// <summary>
    /// The path under Resources/ of a folder given as the project shows it ("/Resources/Tutorial/"
    /// gives "Tutorial"), with the file name after it when isIncludeFileName is set.
    /// </summary>
    public static string GetAssetBundlePath(string folderPath, string fileName, bool isIncludeFileName)
    {
        string path = NormalizePath(folderPath);
        if (isIncludeFileName && string.IsNullOrEmpty(fileName) == false)
            path = JoinPath(path, fileName);
        return path;
    }

    /// <summary>
    /// Loads a resource of the folder GetAssetBundlePath gave. A text asset is read from its data
    /// file (null when there is none); a GameObject asked for is a placeholder prefab. With isCache
    /// the resource is kept and the next load returns the same object.
    /// </summary>
    public static T LoadResourceFromAssetBundle<T>(string bundlePath, string fileName, bool isCache) where T : UnityEngine.Object
    {
        string path = ResourcePath(bundlePath, fileName);

        UnityEngine.Object cached;
        if (loadedResources.TryGetValue(path, out cached) && cached != null && cached is T)
            return (T)cached;

        T resource;
        if (typeof(T) == typeof(GameObject))
            resource = GetPlaceholderPrefab(path) as T;
        else
            resource = Resources.Load<T>(path);

        if (isCache && resource != null)
            loadedResources[path] = resource;
        return resource;
    }

    /// <summary>
    /// The prefab of that name in the folder GetAssetBundlePath gave (a placeholder here), or with
    /// isInstantiate a new copy of it, active at the root of the scene.
    /// </summary>
    public static GameObject LoadPrefabFromAssetBundle(string bundlePath, string prefabName, bool isCache, bool isInstantiate)
    {
        GameObject prefab = LoadResourceFromAssetBundle<GameObject>(bundlePath, prefabName, isCache);
        if (prefab == null)
            return null;
        if (isInstantiate)
            return UnityEngine.Object.Instantiate(prefab) as GameObject;
        return prefab;
    }

    /// <summary>
    /// Objects from asset bundles lose their shaders in the editor and get them back here. There
    /// are no renderers or materials in this build, so only the call is kept.
    /// </summary>
    public static void RestoreShader(GameObject obj)
    {
        if (obj == null)
            return;
        lastShaderRestoredObject = obj;
        shaderRestoreCount++;
    }

    /// <summary>
    /// The event script of a dungeon stage: Resources/Dungeon/&lt;dungeon&gt;/&lt;stage subject path&gt;/&lt;event&gt;;
    /// null when there is no such file.
    /// </summary>
    public static TextAsset GetDungeonTextAsset(string dungeonName, string stageSubjectPath, string eventName)
    {
        if (string.IsNullOrEmpty(eventName))
            return null;
        string folder = JoinPath(JoinPath("Dungeon", NormalizePath(dungeonName)), NormalizePath(stageSubjectPath));
        return LoadResourceFromAssetBundle<TextAsset>(folder, eventName, false);
    }

    /// <summary>
    /// A new copy of the nightmare dungeon's NPC model (a placeholder here); the caller keeps and
    /// destroys it.
    /// </summary>
    public static GameObject CreateNightmareNPCGameObject()
    {
        string bundlePath = GetAssetBundlePath(NightmareNPCPrefabPath, NightmareNPCPrefabName, false);
        return LoadPrefabFromAssetBundle(bundlePath, NightmareNPCPrefabName, true, true);
    }

    /// <summary>
    /// Shows a shop product's picture in a sprite.
    /// </summary>
    public static void SetImageFromShopData(UISprite sprite, ShopData shopData)
    {
        if (sprite == null)
            return;
        sprite.atlas = AtlasManager.GetAtlasAsShopData(shopData);
        sprite.spriteName = SpriteManager.GetSpriteAsShopData(shopData);
    }

    /// <summary>
    /// The placeholder prefab of a path under Resources/: a GameObject named after the file, with
    /// the components prefabComponents gives for it, made once and kept.
    /// </summary>
    private static GameObject GetPlaceholderPrefab(string path)
    {
        GameObject prefab;
        if (placeholderPrefabs.TryGetValue(path, out prefab) && prefab != null)
            return prefab;

        if (prefabRoot == null)
        {
            // Inactive, so the placeholders do not run as scene objects; copies of them do.
            prefabRoot = new GameObject("ResourceManager.Prefabs");
            prefabRoot.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefabRoot);
        }

        int slash = path.LastIndexOf('/');
        string prefabName = slash >= 0 ? path.Substring(slash + 1) : path;
        prefab = new GameObject(prefabName);
        prefab.transform.SetParent(prefabRoot.transform, false);

        Type[] components;
        if (prefabComponents.TryGetValue(prefabName, out components))
        {
            foreach (Type component in components)
                prefab.AddComponent(component);
        }

        placeholderPrefabs[path] = prefab;
        return prefab;
    }

    /// <summary>
    /// The path under Resources/ of a file in a folder; a folder path that already ends with the
    /// file name (GetAssetBundlePath with isIncludeFileName) is the file's path.
    /// </summary>
    private static string ResourcePath(string bundlePath, string fileName)
    {
        string folder = NormalizePath(bundlePath);
        string file = NormalizePath(fileName);
        if (file.Length == 0)
            return folder;
        if (folder == file || folder.EndsWith("/" + file))
            return folder;
        return JoinPath(folder, file);
    }

    /// <summary>
    /// Forward slashes, no leading or trailing slash, and no leading "Resources/" (paths are read
    /// from the Resources folder).
    /// </summary>
    private static string NormalizePath(string path)
    {
        if (string.IsNullOrEmpty(path))
            return string.Empty;
        path = path.Replace('\\', '/').Trim().Trim('/');
        if (path == "Resources")
            return string.Empty;
        if (path.StartsWith("Resources/"))
            path = path.Substring("Resources/".Length).TrimStart('/');
        return path;
    }

    private static string JoinPath(string folder, string name)
    {
        if (string.IsNullOrEmpty(folder))
            return name ?? string.Empty;
        if (string.IsNullOrEmpty(name))
            return folder;
        return folder + "/" + name;
    }
}
