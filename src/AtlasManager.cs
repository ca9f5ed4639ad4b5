/*
 * Gives SpriteRenderers their sprites by atlas. A sprite path is mapped to an atlas through the
 * index collection. The atlas is loaded from Resources, or from an asset bundle as sprites plus an
 * optional split material. Renderers waiting on it are served when loading completes. Loaded
 * atlases track the instance IDs of the components using them, and an atlas left with none after a
 * release is unloaded and dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;

public sealed class AtlasManager : ZenjectBaseManager<AtlasManager>
{
    public const string NiceAtlasGroup = "Nice";
    public const string MessyAtlasGroup = "Messy";

    /// <summary>
    /// atlasGroup and spritePath come from the caller; FillAtlasName overwrites atlasName and may
    /// also switch the group.
    /// </summary>
    public class SpritePath
    {
        public string atlasGroup;
        public string atlasName;
        public string spritePath;
    }

    private class SpriteRequestQueue
    {
        private AtlasManager atlasManager;
        private Dictionary<int, SpriteRequest> requestList;

        public SpriteRequestQueue(AtlasManager atlasManager)
        {
            this.atlasManager = atlasManager;
            requestList = new Dictionary<int, SpriteRequest>();
        }

        /// <summary>
        /// Keyed by renderer instance ID, so a newer request for the same renderer replaces a
        /// pending one.
        /// </summary>
        public void Add(SpriteRequest request)
        {
            requestList[request.renderer.GetInstanceID()] = request;
        }

        public void Consume(AtlasInfo atlasInfo)
        {
            Vector2 size = Vector2.zero;
            // Keys are copied because matched requests are removed inside the loop, and a
            // Dictionary cannot change during its own enumeration.
            List<int> keys = new List<int>(requestList.Keys);
            foreach (int reference in keys)
            {
                SpriteRequest request = requestList[reference];
                if (request.IsAtlasMatches(atlasInfo))
                {
                    // OnAtlasLoaded adds the atlas to the loaded list before calling Consume, so
                    // this lookup finds a loaded atlas.
                    AtlasInfo matchedAtlas = atlasManager.GetAtlasInfo(request.spritePath);
                    
                    matchedAtlas.AddReferences(request.renderer);
                    
                    // For Tiled renderers the size is read before the sprite is assigned and
                    // written back after, so the tiled size is kept.
                    if(request.renderer.drawMode == SpriteDrawMode.Tiled)
                        size = request.renderer.size;

                    if (matchedAtlas.atlasMaterial != null)
                        request.renderer.sharedMaterial = matchedAtlas.atlasMaterial;

                    request.renderer.sprite = matchedAtlas.GetSprite(request.spritePath.spritePath);
                    requestList.Remove(reference);

                    if (request.renderer.drawMode == SpriteDrawMode.Tiled)
                        request.renderer.size = size;
                }
            }
        }
    }

    private class SpriteRequest
    {
        public SpriteRenderer renderer;
        public SpritePath spritePath;

        public bool IsAtlasMatches(AtlasInfo atlasInfo)
        {
            return atlasInfo.atlasGroup == spritePath.atlasGroup && atlasInfo.atlasPath == spritePath.atlasName;
        }
    }

    public class AtlasInfo
    {
        /// <summary>
        /// Raised only by StartLoading for Resources atlases; bundle atlases are completed by a
        /// direct OnAtlasLoaded call.
        /// </summary>
        public event Action<AtlasInfo> OnLoadingComplete;

        public AtlasLoadSource source;
        public string atlasGroup;
        public string atlasPath;
        public Material atlasMaterial;
        /// <summary>
        /// Instance IDs of the components using this atlas, without duplicates; an empty list after
        /// RemoveReferences marks the atlas as unused.
        /// </summary>
        public List<int> referenceList = new List<int>();
        public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public void Release()
        {
            // Only the first stored sprite's texture is unloaded before sprites and references are
            // cleared; an atlas with no sprites keeps its references.
            if (sprites.Count > 0)
            {
                List<string> keys = new List<string>(sprites.Keys);
                Sprite sprite = sprites[keys[0]];
                if (sprite != null)
                {
                    Resources.UnloadAsset(sprite.texture);
                }

                sprites.Clear();
                referenceList.Clear();
            }
        }

        public Sprite GetSprite(string name)
        {
            return sprites[name];
        }

        public bool Includes(SpritePath spritePath)
        {
            return atlasGroup == spritePath.atlasGroup && atlasPath == spritePath.atlasName;
        }

        public void SetAtlasSprites(Sprite[] loadedSprites)
        {
            foreach (Sprite loadedSprite in loadedSprites)
            {
                // Sprite names store '/' as '-', so a sprite named "a-b" is keyed as "a/b" to
                // match the area/name form of sprite paths.
                sprites[loadedSprite.name.Replace("-", "/")] = loadedSprite;
            }
        }

        public void StartLoading()
        {
            if (source == AtlasLoadSource.Resources)
            {
                // The path is the group, a slash and the atlas name without ".png": group "Nice"
                // and atlas "x.png" give "Nice/x". Loading and the completion event both happen
                // inside this call.
                Sprite[] loadedSprites = Resources.LoadAll<Sprite>(atlasGroup + "/" + atlasPath.Replace(".png", string.Empty));
                SetAtlasSprites(loadedSprites);

                if (OnLoadingComplete != null)
                {
                    OnLoadingComplete(this);
                }
            }
        }

        public void AddReferences(Component comp)
        {
            int instanceID = comp.GetInstanceID();
            if (!referenceList.Contains(instanceID))
                referenceList.Add(instanceID);
        }

        public bool RemoveReferences(Component comp)
        {
            int instanceID = comp.GetInstanceID();
            if (referenceList.Contains(instanceID))
                referenceList.Remove(instanceID);

            return referenceList.Count == 0;
        }
    }

    private SpriteRequestQueue _requestQueue;

    private readonly List<AtlasInfo> _loadedAtlases = new List<AtlasInfo>();
    private readonly List<AtlasInfo> _loadingAtlases = new List<AtlasInfo>();
    /// <summary>
    /// Areas that have a Messy atlas, from Messy atlas names with "_messy" removed: "forest_messy"
    /// gives "forest".
    /// </summary>
    private readonly List<string> _messyAvailableAreaList = new List<string>();
    
    private AtlasIndexCollection _atlasIndexCollection;

    protected override IEnumerator PreloadAssets()
    {
        // InitializeManager reads _atlasIndexCollection, which is set only in this callback.
        LoadAsset<AtlasIndexCollection>("atlasindexcollection", "AtlasIndexCollection.asset",
        (collection) =>
        {
            _atlasIndexCollection = collection;
        });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        _requestQueue = new SpriteRequestQueue(this);
        
        foreach (var atlasIndex in _atlasIndexCollection.AtlasIndexes)
        {
            if (atlasIndex.AtlasGroup == MessyAtlasGroup)
            {
                _messyAvailableAreaList.Add(atlasIndex.AtlasName.Replace("_messy", string.Empty));
            }
        }
        
        SetManagerReady();
        yield break;
    }

    private void OnAtlasLoaded(AtlasInfo atlasInfo)
    {
        atlasInfo.OnLoadingComplete -= OnAtlasLoaded;

        _loadedAtlases.Add(atlasInfo);
        _loadingAtlases.Remove(atlasInfo);

        // The atlas is moved to the loaded list first because Consume finds it through
        // GetAtlasInfo, which searches only _loadedAtlases.
        _requestQueue.Consume(atlasInfo);
    }

    public int GetLoadingAtlasCount()
    {
        return _loadingAtlases.Count;
    }

    public float GetAtlasLoadingProgress()
    {
        int totalAtlas = _loadedAtlases.Count + _loadingAtlases.Count;
        var loadedAtlases = (float)_loadedAtlases.Count;
        // 3 loaded and 1 loading give 0.75; with no atlases known the result is 0.
        var progress = totalAtlas == 0 ? 0 : loadedAtlases / totalAtlas;
        return progress;
    }

    private void CheckAndStartAtlasLoading(SpritePath spritePath)
    {
        // A load already running for the same atlas is not started again, and its queued requests
        // are served when it completes.
        foreach (AtlasInfo atlasInfo in _loadingAtlases)
        {
            if (atlasInfo.atlasGroup == spritePath.atlasGroup && atlasInfo.atlasPath == spritePath.atlasName)
            {
                return;
            }
        }

        string atlasBundleName = _atlasIndexCollection.GetAtlasBundleName(spritePath);
        
        AtlasInfo newAtlas = new AtlasInfo();
        // With no bundle entry for this group and atlas, the atlas is loaded from Resources.
        newAtlas.source = string.IsNullOrEmpty(atlasBundleName) ? AtlasLoadSource.Resources : AtlasLoadSource.AssetBundles;
        newAtlas.atlasGroup = spritePath.atlasGroup;
        newAtlas.atlasPath = spritePath.atlasName;
        
        _loadingAtlases.Add(newAtlas);

        if (newAtlas.source == AtlasLoadSource.Resources)
        {
            newAtlas.OnLoadingComplete += OnAtlasLoaded;
            newAtlas.StartLoading();
        }
        else if (newAtlas.source == AtlasLoadSource.AssetBundles)
        {
            // Sprites and material load separately. Whichever callback runs second finds isLoaded
            // true and completes the atlas, so requests are consumed only after both have arrived.
            bool isLoaded = false;
            
            // Load Atlas Sprites
            LoadAssetWithSubAssets<Sprite>(atlasBundleName, spritePath.atlasName,
            (sprites) =>
            {
                newAtlas.SetAtlasSprites(sprites);
                if (isLoaded)
                {
                    OnAtlasLoaded(newAtlas);
                }
                
                isLoaded = true;
            });
            
            //Load Atlas Split Material
            string assetName = spritePath.atlasName + "_SplitMatSprite";
            LoadAsset<Material>(atlasBundleName, assetName,
            (material) =>
            {
                // Without a material, atlasMaterial stays null and renderers keep their current
                // material.
                if (material != null)
                {
                    newAtlas.atlasMaterial = material;
                }
                
                if (isLoaded)
                {
                    OnAtlasLoaded(newAtlas);
                }
                
                isLoaded = true;
            });
        }
    }

    private void ReleaseAtlas(AtlasInfo atlasInfo)
    {
        _loadedAtlases.Remove(atlasInfo);
        atlasInfo.Release();
    }

    /// <summary>
    /// Changes the caller's SpritePath in place. A Messy request whose area (the first path
    /// segment, "forest" in "forest/tree") has no Messy atlas falls back to Nice before the atlas
    /// name is looked up.
    /// </summary>
    private void FillAtlasName(ref SpritePath spritePath)
    {
        if (spritePath.atlasGroup == MessyAtlasGroup)
        {
            string area = spritePath.spritePath.Split('/')[0];
            if (!_messyAvailableAreaList.Contains(area))
            {
                spritePath.atlasGroup = NiceAtlasGroup;
            }
        }

        spritePath.atlasName = _atlasIndexCollection.GetAtlasName(spritePath);
    }

    private Sprite GetFromCache(SpritePath spritePath)
    {
        foreach (AtlasInfo atlasInfo in _loadedAtlases)
        {
            if (atlasInfo.Includes(spritePath))
            {
                return atlasInfo.GetSprite(spritePath.spritePath);
            }
        }

        return null;
    }

    private AtlasInfo GetAtlasInfo(SpritePath spritePath)
    {
        foreach (AtlasInfo atlasInfo in _loadedAtlases)
        {
            if (atlasInfo.Includes(spritePath))
            {
                return atlasInfo;
            }
        }

        return null;
    }

    public void SetSprite(SpriteRenderer renderer, SpritePath spritePath)
    {
        // From here on spritePath carries the resolved group and atlas name, and the queued
        // request stores them too.
        FillAtlasName(ref spritePath);
        AtlasInfo loadedAtlas = GetAtlasInfo(spritePath);
        if (loadedAtlas != null)
        {
            loadedAtlas.AddReferences(renderer);
            if (loadedAtlas.atlasMaterial != null)
                renderer.sharedMaterial = loadedAtlas.atlasMaterial;
            renderer.sprite = GetFromCache(spritePath);
            return;
        }

        // Queued before loading starts, because a Resources atlas completes inside the call.
        _requestQueue.Add(new SpriteRequest { renderer = renderer, spritePath = spritePath });
        CheckAndStartAtlasLoading(spritePath);
    }

    public void ReleaseReference(Component comp)
    {
        SpriteRenderer renderer = comp as SpriteRenderer;
        if (renderer != null)
            renderer.sprite = null;

        List<AtlasInfo> atlasesWillBeUnloaded = new List<AtlasInfo>();

        foreach (AtlasInfo atlasInfo in _loadedAtlases)
        {
            if (atlasInfo.referenceList.Contains(comp.GetInstanceID()))
            {
                bool isNotInUse = atlasInfo.RemoveReferences(comp);
                if (isNotInUse)
                    atlasesWillBeUnloaded.Add(atlasInfo);
            }
        }

        // Atlases are released after the loop because ReleaseAtlas removes them from
        // _loadedAtlases, which the foreach above enumerates.
        for (int i = atlasesWillBeUnloaded.Count - 1; i >= 0; i--)
        {
            ReleaseAtlas(atlasesWillBeUnloaded[i]);
        }
    }
}
