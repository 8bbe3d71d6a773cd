/*
 * Sends each game action to a remote server over HTTP through Game.HttpManager and passes the
 * parsed reply to a caller-supplied handler instead of returning it. Most gameplay commands start
 * from the form built by CreatePostData and post it to GAME_SERVER_URL, whose address is rebuilt
 * on every read. Account, payment, telemetry and announcement calls build their own forms and use
 * other endpoints. Replies go through CreateResponse, which maps the top-level "ok", "error" and
 * "message" JSON fields into a ServiceResponse, or through CreateResponseResult, which also
 * unpacks "message" into a Result<T>. Requests read GameData and GameConfig.Channel when they are
 * made, so the actor, token and server data they use must already be set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;

public static class GameService {
  /// <summary>
  /// Static readonly, so this is built once when the class is first initialised; a later change to
  /// GameConfig.Channel.userServer does not reach it, unlike the property-based URLs below, which
  /// re-read the channel on every access.
  /// </summary>
  public static readonly string USER_SERVER_URL = GameConfig.Channel.userServer + "/siteuser/user";
  /// <summary>
  /// Recomputed on each access from the current channel's main server; SyncSubscription posts here.
  /// </summary>
  public static string MAIN_SERVER_URL {
    get {
      return GameConfig.Channel.mainServer + "/asession/main";
    }
  }
  public static string MAIN_SERVER_BIND_URL {
    get {
      return GameConfig.Channel.mainServer + "/session/main";
    }
  }
  /// <summary>
  /// Like USER_SERVER_URL, these payment endpoints are fixed at type initialisation from the
  /// channel's main server at that moment.
  /// </summary>
  private static readonly string PAYMENT_SERVER_URL = GameConfig.Channel.mainServer + "/payment/payment";
  private static readonly string ORDER_SERVER_URL = GameConfig.Channel.mainServer + "/addorder";
  private static readonly string TEST_PAY_SERVER_URL = GameConfig.Channel.mainServer + "/paynotify/testMobile";
  /// <summary>
  /// Unlike the channel-derived endpoints, the tracking and battle-log addresses are fixed values
  /// that do not come from GameConfig.
  /// </summary>
  private static string BI_SERVER_URL = "http://203.0.113.10:81/tracking/";
  private static string BATTLE_LOG_URL = "http://fileupload.game.example/stringupload/";
  /// <summary>
  /// Evaluated once at type initialisation; CheckAnnounce appends its query string to this value.
  /// </summary>
  public static string ANNOUNCE_SERVER_URL = GameConfig.Channel.announceServer + "/announce";
  public static string GET_IP_URL = "http://api.myip.com/";

  /// <summary>
  /// Target of almost every gameplay command; because it is a property, the server, actor id and
  /// random value are read again for each request.
  /// </summary>
  public static string GAME_SERVER_URL {
    get {
      string serverUrl = GameData.msGameUserInitData.GetLastPlayer().server.url;
      // For a last-player server url "S", actorId 42 and a random value 7, this yields
      // "S/session/jsoncontr?actorId=42&t=7"; the random t makes consecutive request URLs differ.
      return string.Format("{0}/session/jsoncontr?actorId={1}&t={2}", serverUrl, GameData.actorId, Utils.RandomInt());
    }
  }

  /// <summary>
  /// Builds a Result&lt;T&gt; from the "message" payload of a game-server reply; a missing or
  /// JSON-null payload gives null rather than an empty Result.
  /// </summary>
  static Result<T> CreateResult<T>(fsData data, Func<fsData, T> transform) {
    if (data == null || data.IsNull) {
      return null;
    }

    var resultData = new Result<T>();

    // Each of the three keys is optional; an absent key leaves that field of the Result at its
    // default, so a reply carrying only "result" has no changes or messages.
    var entries = data.AsDictionary;
    fsData value;
    if (entries.TryGetValue("result", out value)) {
      // The caller's transform decides how "result" is typed; for example {"result":5} with
      // JSON.Decode<int> gives result 5.
      resultData.result = transform(value);
    }
    if (entries.TryGetValue("changes", out value)) {
      // "changes" is always decoded as ActorChanges, whatever T is.
      resultData.changes = JSON.Decode<ActorChanges>(value);
    }
    if (entries.TryGetValue("messages", out value)) {
      resultData.SetMessages(value);
    }

    return resultData;
  }

  /// <summary>
  /// Overload that CreateResponseResult passes as its transform; it decodes "result" with
  /// JSON.Decode&lt;T&gt;.
  /// </summary>
  static Result<T> CreateResult<T>(fsData data) {
    if (data == null || data.IsNull) {
      return null;
    }

    return CreateResult(data, JSON.Decode<T>);
  }

  /// <summary>
  /// Parses raw reply text into a ServiceResponse; keys missing from the JSON leave their fields at
  /// defaults, so a reply without "ok" reads as not ok.
  /// </summary>
  public static ServiceResponse CreateResponse<T>(string data, Func<fsData, T> transform) {
    var response = new ServiceResponse();

    var json = fsJsonParser.Parse(data);
    var entries = json.AsDictionary;
    fsData value;
    if (entries.TryGetValue("ok", out value)) {
      response.ok = value.AsBool;
    }
    value = null;
    if (entries.TryGetValue("error", out value)) {
      response.error = JSON.Decode<ServiceError>(value);
    }
    value = null;
    if (entries.TryGetValue("message", out value)) {
      // With no transform, "message" is decoded straight to T; otherwise the transform produces
      // it. Both branches are cast to object because message is untyped, so callers must cast it
      // back to the T they asked for.
      response.message = transform == null
                       ? (object)JSON.Decode<T>(value)
                       : (object)transform(value);
    }

    return response;
  }

  /// <summary>
  /// Only a successful transport result is parsed as JSON; on failure an error response is built
  /// from the status code and error message without reading the body.
  /// </summary>
  public static ServiceResponse CreateResponse<T>(ResponseResult result, Func<fsData, T> transform = null) {
    if (result.ok) {
      return CreateResponse<T>(result.dataAsText, transform);
    }

    var response = new ServiceResponse();
    // A zero status code is reported as -1, so for example a failure with statusCode 0 and message
    // "timeout" becomes ServiceError(-1, "timeout") and the error code is never 0.
    var statusCode = result.statusCode == 0 ? -1 : result.statusCode;
    response.error = new ServiceError(statusCode, result.errorMessage);

    return response;
  }

  /// <summary>
  /// Makes the reply's message a Result&lt;T&gt; by passing CreateResult&lt;T&gt; as the transform;
  /// a JSON-null message leaves the response message null.
  /// </summary>
  public static ServiceResponse CreateResponseResult<T>(ResponseResult result) {
    return CreateResponse<Result<T>>(result, CreateResult<T>);
  }

  /// <summary>
  /// Shared form for game-server commands: command name, actor id, session token, channel name and
  /// version, and device id, all read from global state when this is called.
  /// </summary>
  static Dictionary<string, string> CreatePostData(string cmd) {
    var data = new Dictionary<string, string>();
    // Add is used here on a fresh dictionary; callers then set their own fields with the indexer,
    // which would overwrite rather than throw if a key matched one of these.
    data.Add("cmd", cmd);
    data.Add("actorId", GameData.actorId.ToString());
    data.Add("token", GameData.token);
    data.Add("ch", GameConfig.Channel.name);
    data.Add("cv", GameConfig.Channel.version);
    data.Add("mac", GameUtil.GetUDID());
    return data;
  }

  /// <summary>
  /// Requests the resource package list from the channel's resource server with a GET; t is the
  /// current millisecond time.
  /// </summary>
  public static void GetPackage(string app, string platform, string lang, string channel, ServiceResponseHandler handler) {

    long t = TimeUtil.Milliseconds;
    string args = string.Format("app={0}&platform={1}&lang={2}&channel={3}&version={4}&deviceId={5}&t={6}", app, platform, lang, channel, GameConfig.Channel.version, GameUtil.GetUDID(), t);
    Log.Debug("GetPackage Params:", args);
    Game.HttpManager.GET(string.Format(GameConfig.Channel.resourceServer + "/resourceLoad/load?" + args), (result) => {
      Log.Debug("GetPackage result:", result.dataAsText);
      // No transform is given, so the message is decoded directly as List<ResourcePackage>.
      handler(CreateResponse<List<ResourcePackage>>(result));

    });
  }

  /// <summary>
  /// Register, Login and LoginWithGuest build the same form and differ only in "cmd". They go to
  /// the user server without CreatePostData because no actor id or token exists yet, and each
  /// decodes its message as a SiteUser.
  /// </summary>
  public static void Register(string user, string password, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["cmd"] = "register";
    postData["username"] = user;
    postData["password"] = password;
    postData["mac"] = GameUtil.GetUDID();

    Game.HttpManager.POST(USER_SERVER_URL, postData, (result) => {
      Log.Debug("Register result:", result.dataAsText);
      handler(CreateResponse<SiteUser>(result));
    });
  }

  /// <summary>
  /// Same form and reply handling as Register, with "cmd" set to "login".
  /// </summary>
  public static void Login(string user, string password, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["cmd"] = "login";
    postData["username"] = user;
    postData["password"] = password;
    postData["mac"] = GameUtil.GetUDID();

    Game.HttpManager.POST(USER_SERVER_URL, postData, (result) => {
      Log.Debug("Login result:", result.dataAsText);
      handler(CreateResponse<SiteUser>(result));
    });
  }

  /// <summary>
  /// Same form and reply handling as Register, with "cmd" set to "guest"; the caller still supplies
  /// the username and password.
  /// </summary>
  public static void LoginWithGuest(string user, string password, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["cmd"] = "guest";
    postData["username"] = user;
    postData["password"] = password;
    postData["mac"] = GameUtil.GetUDID();

    Game.HttpManager.POST(USER_SERVER_URL, postData, (result) =>{
      Log.Debug("LoginWithGuest result:", result.dataAsText);
      handler(CreateResponse<SiteUser>(result));
    });
  }

  /// <summary>
  /// The status string is forwarded unchanged; the reply result is a bool inside a Result.
  /// </summary>
  public static void ChangeActorStatus(string str, ServiceResponseHandler handler) {
    var postData = CreatePostData("changeActorStatus");
    postData["status"] = str;

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ChangeActorStatus result:", result.dataAsText);
      handler(CreateResponseResult<bool>(result));
    });
  }

  /// topup

  public static void TopupOptions(string gateway, long userId, ServiceResponseHandler handler) {
    // Payment-server request that carries the game id, gateway and user id instead of the actor
    // token; the reply is decoded with plain CreateResponse, so its message is a TopupOptionBoard
    // and not a Result.
    var postData = new Dictionary<string, string>();
    postData["cmd"] = "topupOptionsEx";
    postData["game"] = GameConfig.GAME_ID.ToString();
    postData["gateway"] = gateway;
    postData["uid"] = userId.ToString();
    postData["mac"] = GameUtil.GetUDID();

    Log.Debug("TopupOptions Params:", JSON.Encode(postData));
    Game.HttpManager.POST(PAYMENT_SERVER_URL, postData, (result) => {
      Log.Debug("TopupOptions result:", result.dataAsText);
      handler(CreateResponse<TopupOptionBoard>(result));
    });
  }

  /// <summary>
  /// Creates a top-up order on the order endpoint; the reply message is a TopupOrder decoded
  /// directly, not wrapped in a Result.
  /// </summary>
  public static void AddOrder(long userId, long playerId, string serviceId,
                              int serverId, string msId, string pname, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["gameId"] = GameConfig.GAME_ID.ToString();
    postData["userId"] = userId.ToString();
    postData["playerId"] = playerId.ToString();
    postData["serviceId"] = serviceId;
    postData["serverId"] = serverId.ToString();
    postData["msid"] = msId;
    postData["channel"] = GameConfig.Channel.name;
    postData["mac"] = GameUtil.GetUDID();
    postData["pname"] = pname;

    Log.Debug("AddOrder Params:", JSON.Encode(postData));
    Game.HttpManager.POST(ORDER_SERVER_URL, postData, (result) => {
      Log.Debug("AddOrder result:", result.dataAsText);
      handler(CreateResponse<TopupOrder>(result));
    });
  }

  /// <summary>
  /// Posts an order id and transaction id to the test payment-notify endpoint; the reply message is
  /// decoded as a string.
  /// </summary>
  public static void RecallByTest(long orderId, string transId, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["orderId"] = orderId.ToString();
    postData["transId"] = transId;

    Game.HttpManager.POST(TEST_PAY_SERVER_URL, postData, (result) => {
      Log.Debug("RecallByTest result:", result.dataAsText);
      handler(CreateResponse<string>(result));
    });
  }

  /// <summary>
  /// Sends a store purchase payload and its signature for the given order; the URL is built per
  /// call from the current main server, and playerId needs GameData.actor to be loaded.
  /// </summary>
  public static void RecallByGooglePlay(long orderId, string originalJson, string signature, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["orderId"] = orderId.ToString();
    postData["niaresult"] = originalJson;
    postData["signature"] = signature;
    postData["playerId"] = GameData.actor.id.ToString();

    Log.Debug("RecallByGooglePlay   orderId:" + orderId + "  niaresult:" + originalJson);
    var url = GameConfig.Channel.mainServer + "/paynotify/googleplayMobile";
    Game.HttpManager.POST(url, postData, (result) => {
      // orderId is captured by the callback, so the log names the order this reply belongs to even
      // if several notifications are in flight.
      Log.Debug("RecallByGooglePlay result orderId:" + orderId + "   result:", result.dataAsText);
      handler(CreateResponse<string>(result));
    });
  }

  /// <summary>
  /// Unlike the other notify calls, the order id here is a string; the form reads the current
  /// server, the actor's user and the actor, so all three must be set in GameData first.
  /// </summary>
  public static void RecallByAppleStore(string orderId, string transId, string receipt, ServiceResponseHandler handler) {
    var postData = new Dictionary<string, string>();
    postData["orderId"] = orderId;
    postData["input"] = receipt;
    postData["gameId"] = GameConfig.GAME_ID.ToString();
    postData["serverId"] = GameData.currentServer.id.ToString();
    postData["userId"] = GameData.actor.user.id.ToString();
    postData["playerId"] = GameData.actor.id.ToString();

    Log.Debug("RecallByAppleStore orderId:", orderId);
    var url = GameConfig.Channel.mainServer + "/paynotify/apple";
    Game.HttpManager.POST(url, postData, (result) => {
      Log.Debug("RecallByAppleStore result:", result.dataAsText);
      handler(CreateResponse<string>(result));
    });
  }

  /// <summary>
  /// The currency is sent as its integer text; the result is an IdValue&lt;long&gt; inside a
  /// Result.
  /// </summary>
  public static void ActorMoney(int currency, ServiceResponseHandler handler) {
    var postData = CreatePostData("actorMoney");
    postData["currency"] = currency.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ActorMoney result:", result.dataAsText);
      handler(CreateResponseResult<IdValue<long>>(result));
    });
  }

  /// <summary>
  /// LevelupHero, AdvanceHero, MergeHero, EvolveHero, LearnSkill, EquipSkill and InheritSkill each
  /// reply with the updated ActorHero as the Result's result.
  /// </summary>
  public static void LevelupHero(long ahId, int level, ServiceResponseHandler handler) {
    var postData = CreatePostData("levelupHero");
    postData["ahid"] = ahId.ToString();
    postData["level"] = level.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("LevelupHero result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  public static void AdvanceHero(long ahId, ServiceResponseHandler handler) {
    var postData = CreatePostData("advanceHero");
    postData["ahid"] = ahId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("AdvanceHero result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  /// <summary>
  /// "ahid" is the hero that is kept and "chid" the hero given as consumeHeorId.
  /// </summary>
  public static void MergeHero(long actorHeroId, long consumeHeorId, ServiceResponseHandler handler) {
    var postData = CreatePostData("mergeHero");
    postData["ahid"] = actorHeroId.ToString();
    postData["chid"] = consumeHeorId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("MergeHero result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  /// <summary>
  /// "thid" carries the target hero id, and "ahid" the actor hero being changed.
  /// </summary>
  public static void EvolveHero(long ahId, long targetHeroId, ServiceResponseHandler handler) {
    var postData = CreatePostData("evolveHero");
    postData["thid"] = targetHeroId.ToString();
    postData["ahid"] = ahId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("EvolveHero result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  /// <summary>
  /// Unlike the other hero commands, the result is a list of ActorArticle rather than the hero.
  /// </summary>
  public static void DismissHero(long ahId, ServiceResponseHandler handler) {
    var postData = CreatePostData("dismissHero");
    postData["ahid"] = ahId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("DismissHero result:", result.dataAsText);
      handler(CreateResponseResult<List<ActorArticle>>(result));
    });
  }

  public static void LearnSkill(long ahId, int skillId, bool equip, ServiceResponseHandler handler) {
    var postData = CreatePostData("learnSkill");
    postData["ahid"] = ahId.ToString();
    postData["skillId"] = skillId.ToString();
    // bool.ToString() gives "True" or "False" with a capital letter, so the server receives that
    // text rather than JSON true/false.
    postData["equip"] = equip.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("LearnSkill result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  public static void EquipSkill(long ahId, IEnumerable<int> skills, ServiceResponseHandler handler) {
    var postData = CreatePostData("equipSkill");
    postData["ahid"] = ahId.ToString();
    // The whole skill list goes in one form field as the text JSON.Encode produces for the
    // sequence.
    postData["skills"] = JSON.Encode(skills);

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("EquipSkill result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  /// <summary>
  /// Combines MergeHero's consumed-hero field with EquipSkill's encoded skill list in one request.
  /// </summary>
  public static void InheritSkill(long ahId, long consumeHeorId, IEnumerable<int> skills, ServiceResponseHandler handler) {
    var postData = CreatePostData("inheritSkill");
    postData["ahid"] = ahId.ToString();
    postData["chid"] = consumeHeorId.ToString();
    postData["skills"] = JSON.Encode(skills);

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("InheritSkill result:", result.dataAsText);
      handler(CreateResponseResult<ActorHero>(result));
    });
  }

  /// <summary>
  /// Renames the team with the given serial number; the result is a bool.
  /// </summary>
  public static void UpdateHeroTeamName(int teamSn, string name, ServiceResponseHandler handler) {
    var postData = CreatePostData("updateHeroTeamName");
    postData["teamSn"] = teamSn.ToString();
    postData["name"] = name;

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("UpdateHeroTeamName result:", result.dataAsText);
      handler(CreateResponseResult<bool>(result));
    });
  }

  public static void UpdateHeroTeam(IEnumerable<ActorHeroTeam> teams, ServiceResponseHandler handler) {
    var postData = CreatePostData("updateHeroTeam");
    // The sequence is first copied into a List, so the serializer encodes a concrete list whatever
    // enumerable was passed; the reply is an IntJsonMap of teams.
    postData["teams"] = JSON.Encode(new List<ActorHeroTeam>(teams));

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("UpdateHeroTeam result:", result.dataAsText);
      handler(CreateResponseResult<IntJsonMap<ActorHeroTeam>>(result));
    });
  }

  /// <summary>
  /// Fetches the actor's mail as a list of ActorMail.
  /// </summary>
  public static void MailBox(ServiceResponseHandler handler) {
    var postData = CreatePostData("mailBox");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("MailBox result:", result.dataAsText);
      handler(CreateResponseResult<List<ActorMail>>(result));
    });
  }

  public static void OpenMail(long mailId, ServiceResponseHandler handler) {
    var postData = CreatePostData("openMail");
    // The mail id is written with JSON.Encode rather than ToString, the same in OpenMail,
    // DeleteMail and PickAttachment.
    postData["mid"] = JSON.Encode(mailId);

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("OpenMail result:", result.dataAsText);
      handler(CreateResponseResult<ActorMail>(result));
    });
  }

  /// <summary>
  /// Replies with the ActorMail affected, as OpenMail does.
  /// </summary>
  public static void DeleteMail(long mailId, ServiceResponseHandler handler) {
    var postData = CreatePostData("deleteMail");
    postData["mid"] = JSON.Encode(mailId);

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("DeleteMail result:", result.dataAsText);
      handler(CreateResponseResult<ActorMail>(result));
    });
  }

  /// <summary>
  /// Replies with the ActorMail after its attachment is taken; any granted items would come through
  /// the Result's changes field.
  /// </summary>
  public static void PickAttachment(long mailId, ServiceResponseHandler handler) {
    var postData = CreatePostData("pickAttachment");
    postData["mid"] = JSON.Encode(mailId);

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("PickAttachment result:", result.dataAsText);
      handler(CreateResponseResult<ActorMail>(result));
    });
  }

  /// <summary>
  /// Takes attachments from all mail in one request; the result is the list of mail.
  /// </summary>
  public static void PickAllAttachments(ServiceResponseHandler handler) {
    var postData = CreatePostData("pickAllAttachments");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("PickAllAttachments result:", result.dataAsText);
      handler(CreateResponseResult<List<ActorMail>>(result));
    });
  }

  /// <summary>
  /// BuyStamina and ExchangeStamina send only the shared form and reply with an int result.
  /// </summary>
  public static void BuyStamina(ServiceResponseHandler handler) {
    var postData = CreatePostData("buyStamina");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("BuyStamina result:", result.dataAsText);
      handler(CreateResponseResult<int>(result));
    });
  }

  public static void ExchangeStamina(ServiceResponseHandler handler) {
    var postData = CreatePostData("exchangeStamina");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ExchangeStamina result:", result.dataAsText);
      handler(CreateResponseResult<int>(result));
    });
  }

  /// <summary>
  /// Both formations are JSON-encoded into form fields; they are encoded a second time for the
  /// debug log lines below.
  /// </summary>
  public static void StartSiteCombat(int chapterId, int siteSn, CombatForm form, CombatEnemyForm enemyForm, ServiceResponseHandler handler) {
    var postData = CreatePostData("startSiteCombat");
    postData["cid"] = chapterId.ToString();
    postData["ssn"] = siteSn.ToString();
    postData["form"] = JSON.Encode(form);
    postData["enemyForm"] = JSON.Encode(enemyForm);

    Log.Debug("CombatForm is " + JSON.Encode(form));
    Log.Debug("EnemyForm is " + JSON.Encode(enemyForm));

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("StartSiteCombat result:", result.dataAsText);
      handler(CreateResponseResult<CombatStartResult>(result));
    });
  }

  /// <summary>
  /// The combat id, report text and two integer costs are sent as-is; the result is a
  /// SiteCombatResult.
  /// </summary>
  public static void FinishSiteCombat(long combatId, string report, int cost1, int cost2, ServiceResponseHandler handler) {
    var postData = CreatePostData("finishSiteCombat");
    postData["combatId"] = combatId.ToString();
    postData["report"] = report;
    postData["cost1"] = cost1.ToString();
    postData["cost2"] = cost2.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("FinishSiteCombat result:", result.dataAsText);
      handler(CreateResponseResult<SiteCombatResult>(result));
    });
  }

  /// <summary>
  /// Same form fields as FinishSiteCombat under a different command, with a ChainBattleCombatResult
  /// reply.
  /// </summary>
  public static void FinishChainCombat(long combatId, string report, int cost1, int cost2, ServiceResponseHandler handler) {
    var postData = CreatePostData("finishChainCombat");
    postData["combatId"] = combatId.ToString();
    postData["report"] = report;
    postData["cost1"] = cost1.ToString();
    postData["cost2"] = cost2.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("finishChainCombat result:", result.dataAsText);
      handler(CreateResponseResult<ChainBattleCombatResult>(result));
    });
  }

  public static void GiveUpChainBattle(int chapterId, ServiceResponseHandler handler) {
    // Chapter id is sent as "chapterId" here, while StartSiteCombat uses "cid".
    var postData = CreatePostData("giveupChainBattle");
    postData["chapterId"] = chapterId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("giveupChainBattle result:", result.dataAsText);
      handler(CreateResponseResult<ActorChainBattleChapter>(result));
    });
  }

  /// <summary>
  /// Sends only the shared form; the result is an int.
  /// </summary>
  public static void ExpandBarrack(ServiceResponseHandler handler) {
    var postData = CreatePostData("expandBarrack");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ExpandBarrack result:", result.dataAsText);
      handler(CreateResponseResult<int>(result));
    });
  }

  /// <summary>
  /// Fetches the task dashboard; PickTaskAwards below replies with the same dashboard type.
  /// </summary>
  public static void ActorTasks(ServiceResponseHandler handler) {
    var postData = CreatePostData("actorTasks");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ActorTasks result:", result.dataAsText);
      handler(CreateResponseResult<ActorTaskDashboard>(result));
    });
  }

  /// <summary>
  /// Fetches one task by id as an ActorTask result.
  /// </summary>
  public static void ActorTask(int taskId, ServiceResponseHandler handler) {
    var postData = CreatePostData("actorTask");
    postData["taskId"] = taskId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ActorTask result:", result.dataAsText);
      handler(CreateResponseResult<ActorTask>(result));
    });
  }

  /// <summary>
  /// Replies with an ActorChanges as the result itself, not only in the Result's changes field.
  /// </summary>
  public static void PickTaskAward(int taskId, ServiceResponseHandler handler) {
    var postData = CreatePostData("pickTaskAward");
    postData["taskId"] = taskId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("PickTaskAward result:", result.dataAsText);
      handler(CreateResponseResult<ActorChanges>(result));
    });
  }

  /// <summary>
  /// Claims awards without a task id and replies with the whole task dashboard.
  /// </summary>
  public static void PickTaskAwards(ServiceResponseHandler handler) {
    var postData = CreatePostData("pickTaskAwards");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("PickTaskAwards result:", result.dataAsText);
      handler(CreateResponseResult<ActorTaskDashboard>(result));
    });
  }

  /// <summary>
  /// The result is the task status as an int.
  /// </summary>
  public static void TaskStatus(int taskId, ServiceResponseHandler handler) {
    var postData = CreatePostData("taskStatus");
    postData["taskId"] = taskId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("TaskStatus result:", result.dataAsText);
      handler(CreateResponseResult<int>(result));
    });
  }

  /// <summary>
  /// The summon dashboard comes back as an IntJsonMap of ActorSummonRecord.
  /// </summary>
  public static void SummonDashboard(ServiceResponseHandler handler) {
    var postData = CreatePostData("summonDashboard");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("summonDashboard result:", result.dataAsText);
      handler(CreateResponseResult<IntJsonMap<ActorSummonRecord>>(result));
    });
  }

  /// <summary>
  /// StartSummon, EndSummon, RedeemSummon, SummonHero and SummonRates all send focusId, and each
  /// decodes a different result type.
  /// </summary>
  public static void StartSummon(int focusId, ServiceResponseHandler handler) {
    var postData = CreatePostData("startSummon");
    postData["focusId"] = focusId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("startSummon result:", result.dataAsText);
      handler(CreateResponseResult<ActorSummonRecord>(result));
    });
  }

  public static void EndSummon(int focusId, ServiceResponseHandler handler) {
    var postData = CreatePostData("endSummon");
    postData["focusId"] = focusId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("endSummon result:", result.dataAsText);
      handler(CreateResponseResult<bool>(result));
    });
  }

  /// <summary>
  /// count is sent as its integer text; the result is an ActorMoney.
  /// </summary>
  public static void RedeemSummon(int focusId, int count, ServiceResponseHandler handler) {
    var postData = CreatePostData("redeemSummon");
    postData["focusId"] = focusId.ToString();
    postData["count"] = count.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("redeemSummon result:", result.dataAsText);
      handler(CreateResponseResult<ActorMoney>(result));
    });
  }

  /// <summary>
  /// slot is sent with the focus id; the result is an ActorSummonHeroResult.
  /// </summary>
  public static void SummonHero(int focusId, int slot, ServiceResponseHandler handler) {
    var postData = CreatePostData("summonHero");
    postData["focusId"] = focusId.ToString();
    postData["slot"] = slot.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("summonHero result:", result.dataAsText);
      handler(CreateResponseResult<ActorSummonHeroResult>(result));
    });
  }

  /// <summary>
  /// The result is a list of SummonRate for the given focus.
  /// </summary>
  public static void SummonRates(int focusId, ServiceResponseHandler handler) {
    var postData = CreatePostData("summonRates");
    postData["focusId"] = focusId.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("summonRates result:", result.dataAsText);
      handler(CreateResponseResult<List<SummonRate>>(result));
    });
  }

  /// <summary>
  /// Sends only the shared form; the result is an ActorShopDashboard.
  /// </summary>
  public static void ShopDashboard(ServiceResponseHandler handler) {
    var postData = CreatePostData("shopDashboard");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ShopDashboard result:", result.dataAsText);
      handler(CreateResponseResult<ActorShopDashboard>(result));
    });
  }

  /// <summary>
  /// ArenaDuelDashboard, StartDuelMatch and AbortDuelMatch all reply with an ActorArenaDashboard.
  /// </summary>
  public static void ArenaDuelDashboard(ServiceResponseHandler handler) {
    var postData = CreatePostData("arenaDuelDashboard");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ArenaDuelDashboard result:", result.dataAsText);
      handler(CreateResponseResult<ActorArenaDashboard>(result));
    });
  }

  public static void StartDuelMatch(int teamSn, ServiceResponseHandler handler) {
    var postData = CreatePostData("startDuelMatch");
    postData["teamSn"] = teamSn.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("startDuelMatch result:", result.dataAsText);
      handler(CreateResponseResult<ActorArenaDashboard>(result));
    });
  }

  public static void AbortDuelMatch(ServiceResponseHandler handler) {
    var postData = CreatePostData("abortDuelMatch");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("abortDuelMatch result:", result.dataAsText);
      handler(CreateResponseResult<ActorArenaDashboard>(result));
    });
  }

  /// <summary>
  /// Both the attacking and the defending formation are JSON-encoded, and the report string is sent
  /// unchanged.
  /// </summary>
  public static void ArenaDuel(int opponentId, CombatForm atkForm, CombatForm defForm, string report, ServiceResponseHandler handler) {
    var postData = CreatePostData("arenaDuel");
    postData["opponentId"] = opponentId.ToString();
    postData["atkForm"] = JSON.Encode(atkForm);
    postData["defForm"] = JSON.Encode(defForm);
    postData["report"] = report;

    Log.Debug("ArenaDuel args :", JSON.Encode(postData));

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("arenaDuel result:", result.dataAsText);
      handler(CreateResponseResult<ArenaDuelCombatResult>(result));
    });
  }

  /// <summary>
  /// The type string is passed through as given; the result is a TimeValue.
  /// </summary>
  public static void BuyDuelChance(string type, ServiceResponseHandler handler) {
    var postData = CreatePostData("buyDuelChance");
    postData["type"] = type;

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("buyDuelChance result:", result.dataAsText);
      handler(CreateResponseResult<TimeValue>(result));
    });
  }

  public static void GetActivity(ServiceResponseHandler handler) {
    // The command name "myEvents" differs from the method name; the result is a list of
    // ActorEvent.
    var postData = CreatePostData("myEvents");

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("Activity result:", result.dataAsText);
      handler(CreateResponseResult<List<ActorEvent>>(result));
    });

  }

  /// <summary>
  /// Fire-and-forget upload: there is no handler, and the callback only logs the reply.
  /// </summary>
  public static void SendBattleLog(string log) {
    var data = new Dictionary<string, string>();
    data["gameId"] = GameConfig.GAME_ID.ToString();
    // The player id gets a fixed prefix, e.g. actor 42 is sent as "combat_error_42".
    data["playerId"] = "combat_error_" + GameData.actor.id.ToString();
    data["data"] = log;

    Log.Debug("send battleLog ======> ", JSON.Encode(data));

    Game.HttpManager.POST(BATTLE_LOG_URL, data, (result) => {
      Log.Debug("SendBattleLog result:", result.dataAsText);
    });
  }

  /// <summary>
  /// Sends a counter event with a GET whose query string is assembled by hand; there is no handler,
  /// so failures are only logged.
  /// </summary>
  public static void SendBIData(string kingdom, string phylum, string bichannel) {
    var data = new Dictionary<string, string>();
    // The server id and login IP come from the last player's init data, which must already be
    // loaded.
    var s = GameData.msGameUserInitData.GetLastPlayer().server;

    //外层协议
    data["snid"] = "666";
    data["gameid"] = "962";
    data["metric"] = "Counter";
    data["clientid"] = s.id.ToString();
    data["ip"] = GameData.msGameUserInitData.gameUser.lastLoginIp;
    // The date comes from server time, not the device clock.
    data["ds"] = TimeUtil.Format(TimeUtil.ServerDate, "yyyy-MM-dd");

    //数据自定义部分
    var jsondata = new Dictionary<string, string>();
    jsondata["userId"] = GameData.actor.user.userId.ToString();
    jsondata["udid"] = GameUtil.GetBralezaUDID();
    jsondata["roleId"] = GameData.actor.id.ToString();
    jsondata["userLevel"] = "1";
    jsondata["counter"] = "guide";
    jsondata["value"] = string.Empty;
    jsondata["kingdom"] = kingdom;
    jsondata["phylum"] = phylum;
    jsondata["classfield"] = string.Empty;
    jsondata["family"] = string.Empty;
    jsondata["genus"] = "1";
    jsondata["counterDate"] = TimeUtil.Format(TimeUtil.ServerDate, "yyyy-MM-dd");
    jsondata["counterTime"] = TimeUtil.Format(TimeUtil.ServerDate, "HH:mm:ss");
    // For bichannel "store" this gives "download_from:store,user_level:1,user_viplevel:0".
    jsondata["extra"] = "download_from:" + bichannel + ",user_level:1,user_viplevel:0";
    
    // The inner dictionary travels as a single JSON string in the "jsonString" field of the outer
    // data.
    data["jsonString"] = JSON.Encode(jsondata);

    Log.Debug("SendBIData args :", JSON.Encode(data));

    var urlargstr = string.Empty;
    // Each pair is written as key=value& in the dictionary's enumeration order, and values are
    // concatenated as they are.
    foreach (var i in data) {
      urlargstr += i.Key + "=" + i.Value + "&";
    }
    // Removes the trailing '&', e.g. "a=1&b=2&" becomes "a=1&b=2"; data always holds several
    // entries here, so the string is never empty.
    urlargstr = urlargstr.Substring(0, (urlargstr.Length - 1));
    Log.Debug("SendBIData URL args :", urlargstr);

    Log.Debug(BI_SERVER_URL + "?" + urlargstr);
    Game.HttpManager.GET(BI_SERVER_URL + "?" + urlargstr, (result) => {
      Log.Debug("SendBIData result:", result.dataAsText);
    });
  }

  /// <summary>
  /// Unlike the other calls, the raw ResponseResult is handed to the callback unparsed, on failure
  /// as well as success.
  /// </summary>
  public static void CheckAnnounce(ResponseHandler callback) {
    var t = TimeUtil.Milliseconds;
    var channel = GameConfig.Channel.name;

    // The query carries the channel name, the current language and the current millisecond time.
    Game.HttpManager.GET(string.Format("{0}?channel={1}&language={2}&t={3}", ANNOUNCE_SERVER_URL, channel, Game.LanguageManager.language, t), (result) => {
      Log.Debug("CheckAnnounce result:", result.errorMessage, result.dataAsText);
      callback(result);
    });
  }

  /// <summary>
  /// The code string is sent as given; the result is an ActorChanges.
  /// </summary>
  public static void ClaimCheckCode(string code, ServiceResponseHandler handler) {
    var postData = CreatePostData("claimCheckCode");
    postData["code"] = code;

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("ClaimCheckCode result:", result.dataAsText);
      handler(CreateResponseResult<ActorChanges>(result));
    });
  }

  /// <summary>
  /// The day is sent as its integer text; the result is an ActorTimeAttribute.
  /// </summary>
  public static void CheckIn(int day, ServiceResponseHandler handler) {
    var postData = CreatePostData("checkIn");
    postData["day"] = day.ToString();

    Game.HttpManager.POST(GAME_SERVER_URL, postData, (result) => {
      Log.Debug("CheckIn result:", result.dataAsText);
      handler(CreateResponseResult<ActorTimeAttribute>(result));
    });
  }

  /// <summary>
  /// Posts to the main server using the session id from the user init data instead of the actor
  /// token, and has no handler.
  /// </summary>
  public static void SyncSubscription(SubscriptionVO subscription) {
    var postData = new Dictionary<string, string>();
    postData["cmd"] = "checkSubscriptions";
    // The single subscription is wrapped in a one-element list before encoding, so the field
    // always holds a JSON array.
    postData["subscriptions"] = JSON.Encode(new List<SubscriptionVO>() { subscription });
    postData["g"] = GameConfig.GAME_ID.ToString();
    postData["msid"] = GameData.msGameUserInitData.gameUser.sessionId;
    Log.Debug("SyncSubscription Params:", JSON.Encode(postData));
    Game.HttpManager.POST(MAIN_SERVER_URL, postData, (result) => {
      Log.Debug("SyncSubscription result:", result.dataAsText);
    });
  }
}
