/*
 * Serves game configuration data to the rest of the program, caching what it loads in static
 * fields. The data comes from a data file opened by DBLoader and from CSV tables read by
 * CsvLoader. Init picks the data file for the current language and saved version, copies it from
 * packaged resources when needed, and opens it; Load then runs Preprocess, which reads sites,
 * chapters, chain challenges, help tips and some hero tables up front and builds grouped indexes
 * over them. Most other getters fill their cache on first request, either a whole table behind a
 * null check or single rows per key. ReLoad switches to another version's file, empties the caches
 * through ClearData, and rebuilds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using static Game;
using System.Linq;

public static class DataHelper
{
    /// <summary>
    /// Both loaders are shared by the getters; _dataLoader has to be opened by Init or ReLoad
    /// before any data-file read, and Close releases it.
    /// </summary>
    private static readonly DBLoader _dataLoader = new DBLoader();
    private static readonly CsvLoader _csvLoader = new CsvLoader();

    /// <summary>
    /// Null means not loaded; GetLocalTexts fills it from CSV or the data file, and Load(true) and
    /// ClearData set it back to null.
    /// </summary>
    private static Dictionary<string, LocalText> _localTexts = null;
    private static Dictionary<string, TextStyle> _textStyles = null;

    /// <summary>
    /// Per-key caches like this one are filled one entry at a time by their getter and keep a null
    /// result too, because TryGetValue then finds the key. A key missing from the data is therefore
    /// queried only once until ClearData empties the dictionary.
    /// </summary>
    private static Dictionary<int, string> _errorMessages = new Dictionary<int, string>();
    private static Dictionary<string, object> _configValues = new Dictionary<string, object>();
    private static Dictionary<string, GameChannel> _channels = null;

    private static Dictionary<int, ActorAttribute> _actorAttributes = new Dictionary<int, ActorAttribute>();
    private static Dictionary<int, RoleAttribute> _roleAttributes = new Dictionary<int, RoleAttribute>();


    /// <summary>
    /// Maps an asset name to a map from type name to path, read by GetAssetPath; only Init in play
    /// mode sets it, so outside play it stays null.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> assetPath;
    /// <summary>
    /// Flat path lookup used by GetAssetPath2, loaded together with assetPath.
    /// </summary>
    private static Dictionary<string, string> assetPath2;

    private static Dictionary<int, Currency> _currencies = null;
    /// <summary>
    /// Full currency list, kept apart from the id-keyed _currencies; each is loaded from the data
    /// file on its own.
    /// </summary>
    private static List<Currency> _allCurrency = null;
    private static Dictionary<string, Resource> _resources = new Dictionary<string, Resource>();

    private static Dictionary<int, Chapter> _chapters = null;
    /// <summary>
    /// Indexed by worldId, then chapterType, then chapter sn; Preprocess builds it.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Dictionary<int, Chapter>>> _chaptersByWorldId = null;
    private static Dictionary<int, Site> _sites = null;
    private static Dictionary<int, Dictionary<int, Site>> _sitesByChapter = null;//first:chapterId second:site sn
    private static Dictionary<int, SiteMap> _siteMaps = new Dictionary<int, SiteMap>();

    private static Dictionary<int, ChainChallenge> _chainChallenges = null;
    /// <summary>
    /// Maps chainId to chapters by sn, built by Preprocess from chapters whose chainId is not 0.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Chapter>> _chaptersByChainId = null;
    /// <summary>
    /// Maps chainType to challenges by sn; when two challenges share a type and sn, Preprocess
    /// keeps the first one enumerated.
    /// </summary>
    private static Dictionary<int, Dictionary<int, ChainChallenge>> _chainChallengeByType = null;

    private static Dictionary<int, Task> _tasks = new Dictionary<int, Task>();

    private static Dictionary<int, List<CombatTeamMember>> _combatEnemyTeam = new Dictionary<int, List<CombatTeamMember>>();
    private static Dictionary<int, RoleCharacter> _roleCharacters = null;
    private static Dictionary<int, Article> _articles = new Dictionary<int, Article>();
    private static Dictionary<int, List<Article>> _articlesByType = new Dictionary<int, List<Article>>();
    private static List<Article> _allArticle = null;
    private static Dictionary<int, Hero> _heroes = null; //first:hero id
    private static Dictionary<int, Enemy> _enemies = null;
    /// <summary>
    /// Indexed by heroId, then star; GetHeroStar fills it one pair at a time.
    /// </summary>
    private static Dictionary<int, Dictionary<int, HeroStar>> _heroStars = new Dictionary<int, Dictionary<int, HeroStar>>();
    private static Dictionary<int, Dictionary<int, EnemyStar>> _enemyStars = new Dictionary<int, Dictionary<int, EnemyStar>>();
    private static Dictionary<int, Dictionary<int, HeroSkill>> _heroSkills = new Dictionary<int, Dictionary<int, HeroSkill>>();
    private static Dictionary<int, RoleSkillCategory> _roleSkillCategories;
    private static Dictionary<int, RoleSkill> _roleSkills = null;
    private static Dictionary<string, List<Reward>> _rewards = new Dictionary<string, List<Reward>>();
    /// <summary>
    /// Indexed by siteId, then dialogue type.
    /// </summary>
    private static Dictionary<int, Dictionary<int, List<SiteDialogue>>> _dialogues = new Dictionary<int, Dictionary<int, List<SiteDialogue>>>();
    /// <summary>
    /// Indexed by heroId, then emotion type.
    /// </summary>
    private static Dictionary<int, Dictionary<int, Emotion>> _emotions = new Dictionary<int, Dictionary<int, Emotion>>();
    private static Dictionary<int, CombatSceneData> _combatScenes = new Dictionary<int, CombatSceneData>();
    private static Dictionary<int, SummonFocus> _summonfocuses = null;

    private static List<IapMoney> _iapMonies = null;
    private static IapMonthlyCard _iapMonthlyCard = null;
    private static IapMembership _iapMembership = null;
    private static List<IapPromotion> _iapPromotions = null;
    private static List<ShopIap> _shopIap = null;

    /// <summary>
    /// Indexed by weaponId, then color.
    /// </summary>
    private static Dictionary<int, Dictionary<int, RoleWeapon>> _roleWeapons = new Dictionary<int, Dictionary<int, RoleWeapon>>();
    private static Dictionary<int, RoleArm> _roleArms = new Dictionary<int, RoleArm>();
    private static List<RoleAttributeGrow> _roleAttributeGrows;
    private static Dictionary<int, HeroExpRequire> _heroExpRequires;
    private static Dictionary<int, HeroLevelExp> _heroLevelExps;
    private static Dictionary<int, HeroGrade> _heroGrades;
    private static Dictionary<int, RoleEvolution> _roleEvolutions = new Dictionary<int, RoleEvolution>();
    private static Dictionary<int, ArenaGrade> _arenaGrades;
    private static List<ArenaAtkScore> _arenaAtkScores;
    private static List<ArenaDefScore> _arenaDefScore;
    private static List<HelpTip> _helpTips;
    /// <summary>
    /// Help tips grouped by their key with no repeated sn under a key; Preprocess adds to it and
    /// only ClearData empties it.
    /// </summary>
    private static Dictionary<string, List<HelpTip>> _helpTipsDic = new Dictionary<string, List<HelpTip>>();
    private static Dictionary<int, CheckIn> _checkIns = null;
    private static Dictionary<string, GameFunction> _gameFunctions = null;
    private static List<Leaderboard> _leaderboards;

    private static Dictionary<int, List<Narration>> _narrationDic = new Dictionary<int, List<Narration>>();
    /// <summary>
    /// File name of the data file in use, for example euclid_dat_en_2.bytes; ReLoad compares
    /// against it to skip a switch to the file already open.
    /// </summary>
    public static string clientDB { get; set; }

    /// <summary>
    /// Must run before Load or any getter that reads the data file. Outside play mode only text
    /// styles and channels are loaded, and the data file is left unopened.
    /// </summary>
    public static void Init()
    {
        _textStyles = _csvLoader.LoadTextStyle();
        _channels = _csvLoader.LoadGameChannel();
        if (!Application.isPlaying)
        {
            return;
        }
        var assetpaths = _csvLoader.LoadAssetPath();
        assetPath = assetpaths.First;
        assetPath2 = assetpaths.Second;


        // The saved version number selects the file: 0 means the language's base file, and any
        // other value is appended to the name. For example, language en with saved value 2 gives
        // euclid_dat_en_2.bytes, and the packaged resource path becomes data/euclid_dat_en_2.
        int localClientType = PlayerPrefs.GetInt("prefs_key_local_client_DB", 0);

        string dbName = string.Format("euclid_dat_{0}.bytes", Game.LanguageManager.language);
        if (localClientType != 0)
        {
            //switch version
            dbName = string.Format("euclid_dat_{0}_{1}.bytes", Game.LanguageManager.language, localClientType);
        }
        clientDB = dbName;
        string dbpath = Hotfix.GetDownloadedDataFilePath(dbName);
        // The packaged copy is written to the download location when no file exists there. In the
        // editor it is rewritten on every Init, replacing any file already present.
        if (!File.Exists(dbpath) || UnityUtils.IsEditor)
        {
            Log.Debug("Copy sqlite...",dbName,TimeUtil.Milliseconds);
            TextAsset data = Resources.Load<TextAsset>("data/"+Path.GetFileNameWithoutExtension(dbName));
            // A saved version whose database is not packaged falls back to the language's base
            // database, and the preference is reset to it.
            if (data == null && localClientType != 0)
            {
                PlayerPrefs.SetInt("prefs_key_local_client_DB", 0);
                Init();
                return;
            }
            File.WriteAllBytes(dbpath, data.bytes);
        }

        // Opens the file at the download path, whether it was just copied or was already there.
        _dataLoader.Init(dbpath);
    }

    /// <summary>
    /// Lets channel data be read without Init; the table loads once and the same dictionary is
    /// returned afterwards.
    /// </summary>
    public static Dictionary<string, GameChannel> InitChannelCSV()
    {
        if(_channels == null)
        {
            _channels = _csvLoader.LoadGameChannel();
        }
        return _channels;
    }

    public static void Close()
    {
        _dataLoader.Close();
    }

    /// <summary>
    /// Preprocess needs an opened data file, so Load must follow Init. With reload false it only
    /// rebuilds the eager tables from the open file. With true it also closes the file and reruns
    /// Init, which rereads the saved version, while lazy caches such as heroes keep the entries
    /// they held.
    /// </summary>
    public static void Load(bool reload)
    {
        if (reload)
        {
            // Text is cleared here because a reload does not go through ClearData. Without this,
            // texts from the old database would survive the reload.
            _localTexts = null;
            Close();
            Init();
        }
        Preprocess();
    }

    /// <summary>
    /// Switches the data file to the version named by clientDBType, a number in text form.
    /// int.Parse throws for text that is not a number, and by then the old file has been closed and
    /// the caches cleared.
    /// </summary>
    public static void ReLoad(string clientDBType)
    {
        // "0" returns at once, so this method never switches back to the base file.
        if(clientDBType == "0")
        {
            return;
        }
        string dbName = string.Format("euclid_dat_{0}_{1}.bytes", Game.LanguageManager.language, clientDBType);
        // Requesting the file already open does nothing, so repeated calls with the same value are
        // harmless.
        if (clientDB == dbName)
        {
            return;
        }
        // The old file is closed and every cache cleared before the new file is chosen, so no
        // getter mixes rows from both files.
        Close();
        ClearData();
        // The old preference is kept so the fallback below can restore it.
        int previousClientDBType = PlayerPrefs.GetInt("prefs_key_local_client_DB", 0);
        PlayerPrefs.SetInt("prefs_key_local_client_DB", int.Parse(clientDBType));

        clientDB = dbName;
        string dbpath = Hotfix.GetDownloadedDataFilePath(clientDB);

        if (!File.Exists(dbpath) || UnityUtils.IsEditor)
        {
            Log.Debug("Copy sqlite...", dbName, TimeUtil.Milliseconds);
            TextAsset data = Resources.Load<TextAsset>("data/" + Path.GetFileNameWithoutExtension(dbName));
            if (data == null)
            {
                Log.Error("not find sqlite "+ clientDB);
                // On a missing resource, the previous version is saved again and reloaded, so
                // lookups keep being served from it.
                PlayerPrefs.SetInt("prefs_key_local_client_DB", previousClientDBType);
                Load(true);
                return;
            }
            File.WriteAllBytes(dbpath, data.bytes);
        }

        // Unlike Load(true), this path does not call Init, so text styles, channels and asset
        // paths from the first Init stay in place.
        _dataLoader.Init(dbpath);
        Preprocess();
        // Texts are read again through GetLocalTexts, because ClearData nulled them, and handed to
        // the language manager so displayed strings follow the switch.
        Game.LanguageManager.SetLocalizationData(GetLocalTexts());
    }

    /// <summary>
    /// Clearing empties the collections in place, and sets the caches that load only when null to
    /// null. A shared reference that a caller still holds to an emptied collection now sees it
    /// empty. _textStyles, _channels and the asset paths are not reset here.
    /// </summary>
    static void ClearData()
    {
        _localTexts = null;
        Utils.ClearDictionary(_errorMessages);
        Utils.ClearDictionary(_configValues);
        
        
        Utils.ClearDictionary(_actorAttributes);
        Utils.ClearDictionary(_roleAttributes);
        
        Utils.ClearDictionary(_currencies);
        _allCurrency = null;
        Utils.ClearDictionary(_resources);
        
        Utils.ClearDictionary(_chapters);
        Utils.ClearDictionary(_chaptersByWorldId);
        Utils.ClearDictionary(_sites);
        Utils.ClearDictionary(_sitesByChapter);
        Utils.ClearDictionary(_siteMaps);
        
        Utils.ClearDictionary(_chainChallenges);
        Utils.ClearDictionary(_chaptersByChainId);
        Utils.ClearDictionary(_chainChallengeByType);
        
        Utils.ClearDictionary(_tasks);
        Utils.ClearDictionary(_combatEnemyTeam);
        _roleCharacters = null;
        
        Utils.ClearDictionary(_articles);
        Utils.ClearDictionary(_articlesByType);
        _allArticle = null;
        
        _heroes = null;
        Utils.ClearDictionary(_heroStars);
        Utils.ClearDictionary(_enemyStars);
        Utils.ClearDictionary(_heroSkills);
        _enemies = null;
        _roleSkillCategories = null;
        _roleSkills = null;
        
        Utils.ClearDictionary(_rewards);
        Utils.ClearDictionary(_dialogues);
        Utils.ClearDictionary(_emotions);
        
        Utils.ClearDictionary(_combatScenes);
        Utils.ClearDictionary(_roleWeapons);
        Utils.ClearDictionary(_roleArms);
        Utils.ClearDictionary(_roleEvolutions);
        
        // Caches that load only when null are set to null, so that their getters load them again
        // from the new database. GetCurrency tests for emptiness instead.
        _summonfocuses = null;
       
        _iapMonies = null;
        _iapMonthlyCard = null;
        _iapMembership = null;
        _iapPromotions = null;
        _shopIap = null;
        
        Utils.ClearList(_roleAttributeGrows);
        Utils.ClearDictionary(_heroExpRequires);
        Utils.ClearDictionary(_heroLevelExps);
        Utils.ClearDictionary(_heroGrades);
        _arenaGrades = null;
        _arenaAtkScores = null;
        _arenaDefScore = null;

        Utils.ClearList(_helpTips);
        Utils.ClearDictionary(_helpTipsDic);

        _checkIns = null;
        _gameFunctions = null;

        _leaderboards = null;

        Utils.ClearDictionary(_narrationDic);
    }
    

    /// <summary>
    /// GetSite, GetChapter, the chapters property, GetChapters, GetChapterSites, GetChainChallenge,
    /// GetChainChallenges, GetChaptersByChainId and GetHelpTipByType read only what this method
    /// builds and never load on demand, so they need Load to have run. The hero level, exp, grade
    /// and attribute-grow tables are also read here, replacing whatever their lazy getters held.
    /// </summary>
    static void Preprocess()
    {
        _sites = _dataLoader.GetSites();
        _chapters = _dataLoader.GetChapters();
        _chainChallenges = _dataLoader.GetChainChallenges();
        _roleAttributeGrows = _dataLoader.GetRoleAttributeGrow();
        _heroExpRequires = _dataLoader.GetHeroLevels();
        _heroLevelExps = _dataLoader.GetHeroLevelExps();
        _heroGrades = _dataLoader.GetHeroGrades();

        // Groups sites by chapter: a site with chapterId 3 and sn 2 lands at [3][2], and a later
        // site with the same pair replaces the earlier one.
        _sitesByChapter = new Dictionary<int, Dictionary<int, Site>>();
        foreach (var item in _sites)
        {
            if (!_sitesByChapter.ContainsKey(item.Value.chapterId))
            {
                _sitesByChapter[item.Value.chapterId] = new Dictionary<int, Site>();
            }
            _sitesByChapter[item.Value.chapterId][item.Value.sn] = item.Value;
        }

        // Three levels, each created on first use: a chapter with worldId 1, chapterType 2 and sn
        // 5 is stored at [1][2][5]. If two chapters match on all three, the last one enumerated
        // stays.
        _chaptersByWorldId = new Dictionary<int, Dictionary<int, Dictionary<int, Chapter>>>();
        foreach (var item in _chapters)
        {
            if (!_chaptersByWorldId.ContainsKey(item.Value.worldId))
            {
                _chaptersByWorldId[item.Value.worldId] = new Dictionary<int, Dictionary<int, Chapter>>();
            }
            if (!_chaptersByWorldId[item.Value.worldId].ContainsKey(item.Value.chapterType))
            {
                _chaptersByWorldId[item.Value.worldId][item.Value.chapterType] = new Dictionary<int, Chapter>();
            }
            _chaptersByWorldId[item.Value.worldId][item.Value.chapterType][item.Value.sn] = item.Value;
        }

        _chaptersByChainId = new Dictionary<int, Dictionary<int, Chapter>>();
        foreach (var chapter in _chapters)
        {
            // A chainId of 0 marks a chapter outside any chain, so it is left out.
            if (chapter.Value.chainId != 0)
            {
                if (!_chaptersByChainId.ContainsKey(chapter.Value.chainId))
                {
                    _chaptersByChainId[chapter.Value.chainId] = new Dictionary<int, Chapter>();
                }
                _chaptersByChainId[chapter.Value.chainId][chapter.Value.sn] = chapter.Value;
            }
        }
        _chainChallengeByType = new Dictionary<int, Dictionary<int, ChainChallenge>>();
        foreach (var item in _chainChallenges)
        {
            if (!_chainChallengeByType.ContainsKey(item.Value.chainType))
            {
                _chainChallengeByType[item.Value.chainType] = new Dictionary<int, ChainChallenge>();
            }
            // Unlike the two indexes above, a repeated type and sn keeps the first entry.
            if (!_chainChallengeByType[item.Value.chainType].ContainsKey(item.Value.sn))
            {
                _chainChallengeByType[item.Value.chainType][item.Value.sn] = item.Value;
            }
        }

        // Tips are added into the existing _helpTipsDic, which is not recreated here. The sn check
        // below stops a tip already stored under its key from being added again, including when
        // Load(true) repeats Preprocess.
        _helpTips = _dataLoader.GetHelpTips();
        foreach(var item in _helpTips)
        {
            if(!_helpTipsDic.ContainsKey(item.key))
            {
                _helpTipsDic[item.key] = new List<HelpTip>();
            }
            List<HelpTip> tips = _helpTipsDic[item.key];
            bool exist = false;
            for(int index=0;index<tips.Count;index++)
            {
                if(tips[index].sn == item.sn)
                {
                    exist = true;
                    break;
                }
            }
            if(!exist)
            {
                _helpTipsDic[item.key].Add(item);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name, and NullReferenceException if channels were
    /// never loaded; InitChannelCSV loads them without Init.
    /// </summary>
    public static GameChannel GetGameChannel(string name)
    {
        return _channels[name];
    }

    /// <summary>
    /// Lazy whole-table getters like this one load on the first call and return the same instance
    /// afterwards; the loader method used here is GetHeroLevels.
    /// </summary>
    public static Dictionary<int, HeroExpRequire> GetHeroExpRequires()
    {
        return _heroExpRequires ?? (_heroExpRequires = _dataLoader.GetHeroLevels());
    }

    /// <summary>
    /// Returns null for a level absent from the table.
    /// </summary>
    public static HeroExpRequire GetHeroExpRequire(int level)
    {
        HeroExpRequire result;
        return GetHeroExpRequires().TryGetValue(level, out result) ? result : null;
    }

    public static HeroGrade GetHeroGrade(int star)
    {
        HeroGrade result;
        return GetHeroGrades().TryGetValue(star, out result) ? result : null;
    }

    public static Dictionary<int, HeroGrade> GetHeroGrades()
    {
        return _heroGrades ?? (_heroGrades = _dataLoader.GetHeroGrades());
    }

    public static Dictionary<int, HeroLevelExp> GetHeroLevelExps()
    {
        return _heroLevelExps ?? (_heroLevelExps = _dataLoader.GetHeroLevelExps());
    }

    public static List<RoleAttributeGrow> GetRoleAttributeGrow()
    {
        return _roleAttributeGrows ?? (_roleAttributeGrows = _dataLoader.GetRoleAttributeGrow());
    }

    /// <summary>
    /// GameConfig.DEBUG picks the source: CSV through CsvLoader when set, the data file otherwise.
    /// Whichever loads first stays cached, so switching the flag has no effect until the cache is
    /// reset.
    /// </summary>
    public static Dictionary<string, LocalText> GetLocalTexts()
    {
        return GameConfig.DEBUG ? _localTexts ?? (_localTexts = _csvLoader.LoadLocalText()) : 
            _localTexts ?? (_localTexts = _dataLoader.GetLocalTexts());
    }

    /// <summary>
    /// On a miss the loader is queried once per code, and the result is stored even when null.
    /// </summary>
    public static string GetErrorMessage(int code)
    {
        string result;
        if (_errorMessages.TryGetValue(code, out result))
            return result;
        result = _dataLoader.GetErrorMessage(code);
        _errorMessages[code] = result;
        return result;
    }

    /// <summary>
    /// The stored object is cast to T on each call, so T must match the stored type; for example, a
    /// boxed int read as long throws InvalidCastException. The first call for a key fixes the
    /// cached object, so every later call for that key needs a compatible T.
    /// </summary>
    public static T GetConfigValue<T>(string key)
    {
        object result;
        if (_configValues.TryGetValue(key, out result))
            return (T)result;
        result = _dataLoader.GetConfigValue(key);
        _configValues[key] = result;
        return (T)result;
    }

    /// <summary>
    /// Returns the cached dictionary itself, or null before Init.
    /// </summary>
    public static Dictionary<string, TextStyle> GetTextStyles()
    {
        return _textStyles;
    }

    /// <summary>
    /// Looks up by asset name, then by Type.Name of _type, which has no namespace. A missing name
    /// or type is logged and gives an empty string instead of an exception.
    /// </summary>
    public static string GetAssetPath(string _asset, Type _type)
    {
        if (!assetPath.ContainsKey(_asset))
        {
            UnityEngine.Debug.Log("asset can not be found:" + _asset);
            return string.Empty;
        }
        var tmp = assetPath[_asset];
        // With a single entry the type is not checked: an asset stored only under Texture2D is
        // returned even when _type is AudioClip.
        if (tmp.Count == 1)
        {
            return tmp.ElementAt(0).Value;
        }
        if (!tmp.ContainsKey(_type.Name))
        {
            UnityEngine.Debug.Log("asset type can not be found:" + _asset + "    type:" + _type.Name);
            return string.Empty;
        }
        return tmp[_type.Name];
    }

    public static string GetAssetPath2(string _path)
    {
        if (!assetPath2.ContainsKey(_path))
        {
            UnityEngine.Debug.Log("path can not be found:" + _path);
            return string.Empty;
        }
        return assetPath2[_path];
    }

    public static ActorAttribute GetActorAttribute(int id)
    {
        ActorAttribute result;
        if (_actorAttributes.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetActorAttribute(id);
        _actorAttributes[id] = result;
        return result;
    }

    public static RoleAttribute GetRoleAttribute(int id)
    {
        RoleAttribute result;
        if (_roleAttributes.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetRoleAttribute(id);
        _roleAttributes[id] = result;
        return result;
    }

    /// <summary>
    /// Reloads the whole table whenever Utils.IsEmpty reports it empty. This is how the cache
    /// recovers after ClearData empties the dictionary in place instead of setting it to null.
    /// </summary>
    public static Currency GetCurrency(int currencyId)
    {
        if (Utils.IsEmpty(_currencies))
        {
            _currencies = _dataLoader.GetCurrencies();
        }
        Currency res;
        return !_currencies.TryGetValue(currencyId, out res) ? null : res;
    }

    /// <summary>
    /// Not cached, like GetHeroEvolutions, GetTrainingTower, GetHeroLevelUp, GetHeroAdvance,
    /// GetSeriesTasks and GetArenaSeasonById: each call queries the loader.
    /// </summary>
    public static Dictionary<int, SiteHelp> GetSiteHelps(int siteId)
    {
        return _dataLoader.GetSiteHelps(siteId);
    }

    public static List<Currency> GetAllCurrency()
    {
        return _allCurrency ?? (_allCurrency = _dataLoader.GetAllCurrency());
    }

    public static Resource GetResource(string code)
    {
        Resource res;
        if (_resources.TryGetValue(code, out res))
        {
            return res;
        }
        res = _dataLoader.GetResource(code);
        _resources[code] = res;
        return res;
    }

    /// <summary>
    /// Reads the Preprocess table; before Load it throws because _chapters is still null. Returns
    /// null for an unknown id.
    /// </summary>
    public static Chapter GetChapter(int chapterId)
    {
        Chapter res;
        return !_chapters.TryGetValue(chapterId, out res) ? null : res;
    }

    /// <summary>
    /// Exposes the live dictionary: entries added through it are seen by GetChapter but not by the
    /// grouped indexes that Preprocess built.
    /// </summary>
    public static Dictionary<int, Chapter> chapters
    {
        get { return _chapters; }
    }

    public static Site GetSite(int siteId)
    {
        Site res;
        return !_sites.TryGetValue(siteId, out res) ? null : res;
    }

    public static SiteMap GetSiteMap(int mapId)
    {
        SiteMap result;
        if (_siteMaps.TryGetValue(mapId, out result))
            return result;
        result = _dataLoader.GetSiteMap(mapId);
        _siteMaps[mapId] = result;
        return result;
    }

    /// <summary>
    /// Returns null when either the world or the chapter type is missing; otherwise it returns the
    /// shared inner dictionary keyed by sn.
    /// </summary>
    public static Dictionary<int, Chapter> GetChapters(int worldId, int chapterType)
    {
        Dictionary<int, Chapter> res = null;
        Dictionary<int, Dictionary<int, Chapter>> tmp;
        if (_chaptersByWorldId.TryGetValue(worldId, out tmp))
        {
            tmp.TryGetValue(chapterType, out res);
        }
        return res;
    }

    /// <summary>
    /// Returns null for a chapter with no sites.
    /// </summary>
    public static Dictionary<int, Site> GetChapterSites(int chapterId)
    {
        Dictionary<int, Site> sites;
        _sitesByChapter.TryGetValue(chapterId, out sites);
        return sites;
    }

    /// <summary>
    /// Builds a new dictionary on each call, holding the challenges of chainType whose worldId
    /// matches. An unknown chainType gives null, and a known type with no match gives an empty
    /// dictionary.
    /// </summary>
    public static Dictionary<int, ChainChallenge> GetChainChallenges(int chainType, int worldId)
    {
        Dictionary<int, ChainChallenge> temp = null;
        _chainChallengeByType.TryGetValue(chainType, out temp);
        Dictionary<int, ChainChallenge> result = null;
        if (temp != null)
        {
            result = new Dictionary<int, ChainChallenge>();
            foreach (var item in temp)
            {
                if (item.Value.worldId == worldId)
                {
                    result.Add(item.Key, item.Value);
                }
            }
        }
        return result;
    }

    public static ChainChallenge GetChainChallenge(int chainId)
    {
        ChainChallenge result = null;
        _chainChallenges.TryGetValue(chainId, out result);
        return result;
    }

    public static Dictionary<int, Chapter> GetChaptersByChainId(int chainId)
    {
        Dictionary<int, Chapter> conditions;
        _chaptersByChainId.TryGetValue(chainId, out conditions);
        return conditions;
    }

    /// <summary>
    /// Loads the whole character table on first use and returns null for an unknown id.
    /// </summary>
    public static RoleCharacter GetRoleCharacter(int id)
    {
        var roleCharacters = GetRoleCharacters();
        RoleCharacter roleCharacter;
        roleCharacters.TryGetValue(id, out roleCharacter);
        return roleCharacter;
    }

    public static Dictionary<int, RoleCharacter> GetRoleCharacters()
    {
        return _roleCharacters ?? (_roleCharacters = _dataLoader.GetRoleCharacters());
    }

    public static List<CombatTeamMember> GetCombatTeamMembers(int id)
    {
        List<CombatTeamMember> result;
        if (_combatEnemyTeam.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetCombatTeamMembers(id);
        _combatEnemyTeam[id] = result;
        return result;
    }

    public static Dictionary<int, HeroSkill> GetHeroSkills(int heroId)
    {
        Dictionary<int, HeroSkill> result;
        if (_heroSkills.TryGetValue(heroId, out result))
            return result;
        result = _dataLoader.GetHeroSkills(heroId);
        _heroSkills[heroId] = result;
        return result;
    }

    public static Article GetArticle(int id)
    {
        Article result;
        if (_articles.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetArticle(id);
        _articles[id] = result;
        return result;
    }

    public static List<Article> GetArticleByType(int type)
    {
        List<Article> result;
        if (_articlesByType.TryGetValue(type, out result))
            return result;
        result = _dataLoader.GetArticleByType(type);
        _articlesByType[type] = result;
        return result;
    }

    public static List<Article> GetAllArticle()
    {
        return _allArticle ?? (_allArticle = _dataLoader.GetAllArticle());
    }

    public static Dictionary<int, Hero> GetHeroes()
    {
        return _heroes ?? (_heroes = _dataLoader.GetHeroes());
    }

    public static Hero GetHero(int id)
    {
        Hero result;
        return GetHeroes().TryGetValue(id, out result) ? result : null;
    }

    public static Dictionary<int, Enemy> GetEnemies()
    {
        return _enemies ?? (_enemies = _dataLoader.GetEmemies());
    }

    public static Enemy GetEnemy(int id)
    {
        Enemy result;
        return GetEnemies().TryGetValue(id, out result) ? result : null;
    }

    /// <summary>
    /// Two-level cache: the hero's inner dictionary is created on the first miss for that hero,
    /// then each star is stored as fetched, null results included. GetEnemyStar and GetRoleWeapon
    /// follow the same steps.
    /// </summary>
    public static HeroStar GetHeroStar(int heroId, int star)
    {
        HeroStar result;
        Dictionary<int, HeroStar> tmps;
        if (_heroStars.TryGetValue(heroId, out tmps))
        {
            if (tmps.TryGetValue(star, out result))
                return result;
        }
        result = _dataLoader.GetHeroStar(heroId, star);
        if (!_heroStars.ContainsKey(heroId))
            _heroStars[heroId] = new Dictionary<int, HeroStar>();
        _heroStars[heroId][star] = result;
        return result;
    }

    public static EnemyStar GetEnemyStar(int enemyId, int star)
    {
        EnemyStar result;
        Dictionary<int, EnemyStar> tmps;
        if (_enemyStars.TryGetValue(enemyId, out tmps))
        {
            if (tmps.TryGetValue(star, out result))
                return result;
        }
        result = _dataLoader.GetEnemyStar(enemyId, star);
        if (!_enemyStars.ContainsKey(enemyId))
            _enemyStars[enemyId] = new Dictionary<int, EnemyStar>();
        _enemyStars[enemyId][star] = result;
        return result;
    }

    public static List<HeroEvolution> GetHeroEvolutions(int heroId)
    {
        return _dataLoader.GetHeroEvolutions(heroId);
    }

    public static RoleSkill GetRoleSkill(int id)
    {
        RoleSkill roleSkill;
        var roleSkills = GetRoleSkills();
        roleSkills.TryGetValue(id, out roleSkill);
        return roleSkill;
    }

    public static Dictionary<int, RoleSkill> GetRoleSkills()
    {
        return _roleSkills ?? (_roleSkills = _dataLoader.GetRoleSkills());
    }

    public static RoleSkillCategory GetRoleSkillCategory(int id)
    {
        RoleSkillCategory result;
        return GetRoleSkillCategories().TryGetValue(id, out result) ? result : null;
    }

    public static Dictionary<int, RoleSkillCategory> GetRoleSkillCategories()
    {
        return _roleSkillCategories ?? (_roleSkillCategories = _dataLoader.GetRoleSkillCategories());
    }

    public static TrainingTower GetTrainingTower(int enemyLevel, int dayOfWeek)
    {
        return _dataLoader.GetTrainingTower(enemyLevel, dayOfWeek);
    }

    /// <summary>
    /// The list is sorted in place by sn ascending once, before caching, so every caller gets the
    /// same sorted instance; rows with sn 3, 1, 2 come back as 1, 2, 3.
    /// </summary>
    public static List<Reward> GetRewards(string code)
    {
        List<Reward> result;
        if (_rewards.TryGetValue(code, out result))
            return result;
        result = _dataLoader.GetRewards(code);
        result.Sort((a, b) =>
        {
            return a.sn.CompareTo(b.sn);
        });
        _rewards[code] = result;
        return result;
    }

    /// <summary>
    /// Here the site's inner dictionary is created in the else branch before the query rather than
    /// after it; either way each site and type pair reaches the loader once.
    /// </summary>
    public static List<SiteDialogue> GetDialogues(int siteId, int type)
    {
        List<SiteDialogue> result;
        Dictionary<int, List<SiteDialogue>> tmps;
        if (_dialogues.TryGetValue(siteId, out tmps))
        {
            if (tmps.TryGetValue(type, out result))
                return result;
        }
        else
        {
            _dialogues[siteId] = new Dictionary<int, List<SiteDialogue>>();
        }
        result = _dataLoader.GetDialogues(siteId, type);
        _dialogues[siteId][type] = result;
        return result;
    }

    public static List<Narration> GetNarrations(int id)
    {
        List<Narration> result;
        if (_narrationDic.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetNarrations(id);
        _narrationDic[id] = result;
        return result;
    }

    public static Emotion GetEmotion(int heroId, int emotionType)
    {
        Emotion result;
        Dictionary<int, Emotion> tmps = null;
        if (_emotions.TryGetValue(heroId, out tmps))
        {
            if (tmps.TryGetValue(emotionType, out result))
                return result;
        }
        else
        {
            _emotions[heroId] = new Dictionary<int, Emotion>();
        }
        result = _dataLoader.GetEmotionsByHeroId(heroId, emotionType);
      
    
        _emotions[heroId][emotionType] = result;
        return result;
    }

    public static CombatSceneData GetCombatSceneData(int id)
    {
        CombatSceneData result;
        if (_combatScenes.TryGetValue(id, out result))
        {
            return result;
        }
        result = _dataLoader.GetCombatSceneData(id);
        _combatScenes[id] = result;
        return result;
    }

    public static List<IapMoney> GetIapMonies()
    {
        return _iapMonies ?? (_iapMonies = _dataLoader.GetIapMonies());
    }

    public static IapMonthlyCard GetIapMonthlyCard()
    {
        return _iapMonthlyCard ?? (_iapMonthlyCard = _dataLoader.GetIapMonthlyCard());
    }

    public static IapMembership GetIapMembership()
    {
        return _iapMembership ?? (_iapMembership = _dataLoader.GetIapMembership());
    }

    public static List<IapPromotion> GetIapPromotion()
    {
        return _iapPromotions ?? (_iapPromotions = _dataLoader.GetIapPromotions());
    }

    /// <summary>
    /// Finds the ShopIap by id and sets its iapType to Crystal on the cached instance before
    /// returning it. The change is seen by every holder of the list from GetShopIaps. Returns null
    /// when no item has that id.
    /// </summary>
    public static IapItem GetIapItem(int iapId)
    {
        var shopIap = GetShopIaps().Find(item => item.id == iapId);
        if (shopIap != null)
        {
            shopIap.iapType = IapType.Crystal;
            return shopIap;
        }

        return null;
    }

    public static List<ShopIap> GetShopIaps()
    {
        return _shopIap ?? (_shopIap = _dataLoader.GetShopIaps());
    }

    public static HeroLevelUp GetHeroLevelUp(int color)
    {
        return _dataLoader.GetHeroLevelUP(color);
    }

    public static HeroAdvance GetHeroAdvance(int star, int grade, int color)
    {
        return _dataLoader.GetHeroAdvance(star, grade, color);
    }

    public static Task GetTask(int id)
    {
        Task result;
        if (_tasks.TryGetValue(id, out result))
            return result;
        result = _dataLoader.GetTask(id);
        _tasks[id] = result;
        return result;
    }

    public static List<Task> GetSeriesTasks(int series)
    {
        return _dataLoader.GetSeriesTask(series);
    }

    public static RoleWeapon GetRoleWeapon(int weaponId, int color)
    {
        RoleWeapon result;
        Dictionary<int, RoleWeapon> tmps;
        if (_roleWeapons.TryGetValue(weaponId, out tmps))
        {
            if (tmps.TryGetValue(color, out result))
                return result;
        }
        result = _dataLoader.GetRoleWeapon(weaponId, color);
        if (!_roleWeapons.ContainsKey(weaponId))
            _roleWeapons[weaponId] = new Dictionary<int, RoleWeapon>();
        _roleWeapons[weaponId][color] = result;
        return result;
    }

    /// <summary>
    /// Stores the loaded value, null included, then reads it back from the cache.
    /// </summary>
    public static RoleArm GetRoleArm(int armId)
    {
        RoleArm result;
        if (_roleArms.TryGetValue(armId, out result))
        {
            return result;
        }
        _roleArms[armId] = _dataLoader.GetRoleArm(armId);
        return _roleArms[armId];
    }

    public static Dictionary<int, SummonFocus> GetSumonFocuses()
    {
        return _summonfocuses ?? (_summonfocuses = _dataLoader.GetSummonFocuses());
    }

    public static SummonFocus GetSummonFocus(int id)
    {
        SummonFocus result;
        return GetSumonFocuses().TryGetValue(id, out result) ? result : null;
    }

    public static RoleEvolution GetRoleEvolution(int id)
    {
        RoleEvolution result;
        if (_roleEvolutions.TryGetValue(id, out result))
            return result;
        _roleEvolutions[id] = _dataLoader.GetRoleEvolution(id);
        return _roleEvolutions[id];
    }

    public static List<ArenaAtkScore> GetArenaAtkScores()
    {
        return _arenaAtkScores ?? (_arenaAtkScores = _dataLoader.GetAreanAtkScores());
    }

    public static List<ArenaDefScore> GetArenaDefScores()
    {
        return _arenaDefScore ?? (_arenaDefScore = _dataLoader.GetArenaDefScores());
    }

    public static Dictionary<int, ArenaGrade> GetArenaGrades()
    {
        return _arenaGrades ?? (_arenaGrades = _dataLoader.GetArenaGrades());
    }

    public static ArenaGrade GetArenaGrade(int grade)
    {
        ArenaGrade result;
        return GetArenaGrades().TryGetValue(grade, out result) ? result : null;
    }

    public static ArenaSeason GetArenaSeasonById(int id)
    {
        return _dataLoader.GetArenaSeason(id);
    }

    /// <summary>
    /// Uses the indexer, so an unknown helpType throws KeyNotFoundException rather than giving null
    /// or an empty list.
    /// </summary>
    public static List<HelpTip> GetHelpTipByType(string helpType)
    {
        return _helpTipsDic[helpType];
    }

    /// <summary>
    /// Same effect as the ?? form used elsewhere: the table loads once and is kept until ClearData
    /// sets it to null.
    /// </summary>
    public static Dictionary<string, GameFunction> GetGameFunctions()
    {
        var temp = _gameFunctions ?? _dataLoader.GetGameFunctions();
        _gameFunctions = temp;
        return temp;
    }

    public static GameFunction GetGameFunction(string code)
    {
        GameFunction result;
        return GetGameFunctions().TryGetValue(code, out result) ? result : null;
    }

    public static Dictionary<int, CheckIn> GetCheckIns()
    {
        var temp = _checkIns ?? _dataLoader.GetCheckIn();
        _checkIns = temp;
        return temp;
    }

    /// <summary>
    /// Returns the check-ins of the 30-day block that contains day, keyed by sn.
    /// </summary>
    public static Dictionary<int, CheckIn> GetCheckInsByDay(int day)
    {
        var all = GetCheckIns();
        var result = new Dictionary<int, CheckIn>();
        // Integer division rounds the day down to its block. Day 45 gives minday (44 / 30) * 30 +
        // 1 = 31 and maxday 60, day 30 gives 1 to 30, and day 31 gives 31 to 60. Day 0 also gives
        // 1 to 30, since -1 / 30 truncates to 0.
        int minday = ((day - 1) / 30) * 30 + 1;
        int maxday = minday + 29;
        foreach (var item in all)
        {
            if (minday <= item.Value.day && item.Value.day <= maxday)
            {
                // Add throws ArgumentException if two check-ins in one block share an sn.
                result.Add(item.Value.sn, item.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Each call reads from the loader; nothing is cached.
    /// </summary>
    public static List<Notification> GetNotifications()
    {
        return _dataLoader.GetPushNotifications();
    }

    public static List<Leaderboard> GetLeaderboards()
    {
        var temp = _leaderboards ?? _dataLoader.GetLeaderboards();
        _leaderboards = temp;
        return temp;
    }
}
