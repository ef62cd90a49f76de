/*
 * Collects the server endpoints the game calls. Each one is built once from the shared host plus a
 * fixed path. The fields are static readonly rather than const, so the strings are assembled at
 * runtime when the class is first used. Every endpoint follows a change to host without further
 * edits. SetAccountSecret and ChangeAccountSecret resolve to the identical string, so calls
 * through either field reach the same endpoint.
 */
using UnityEngine;

/// <summary>
/// URLs 网络连接地址
/// </summary>
public class URLs
{
    /// <summary>
    /// Static field initializers run in declaration order, so host must stay above every field that
    /// uses it. If it were moved below them, those fields would concatenate a null host, which C#
    /// treats as empty, and they would lose the server part entirely.
    /// </summary>
    public static readonly string host = "www.gameserver.example/GameServer/";
    /// <summary>
    /// Has no doc comment of its own. It uses the same user path segment as RegisterAccount,
    /// AccountLogin and the other account endpoints below.
    /// </summary>
    public static readonly string checkNameURL = "http://" + host + "/blockstory/user/addNickyName.html";

    /// <summary>
    /// 网页兑换码
    /// </summary>
    public static readonly string webCodeUrl = "http://" + host + "/blockstory/key/useCDKey.html";

    /// <summary>
    /// 获取每日奖励信息
    /// </summary>
    public static readonly string getDailyAwardsInfo = "http://" + host + "/blockstory/awards/getDailyAwardsInfo.html";

    /// <summary>
    /// 添加行为日志
    /// </summary>
    public static readonly string addActionLog = "http://" + host + "/blockstory/user/addActionLog.html";

    #region 广告

    /// <summary>
    /// 获取广告概率
    /// </summary>
    public static readonly string getAdOdds = "http://" + host + "/blockstory/adodds/getAdOdds.html";


    #endregion 广告

    #region 活动

    /// <summary>
    /// 获取活动列表
    /// </summary>
    public static readonly string getActivitys = "http://" + host + "/blockstory/activity/getActivitys.html";

    #endregion 活动

    /// <summary>
    /// 获取时间
    /// </summary>
    public static readonly string getTimeURL = "http://" + host + "/blockstory/time/getTime.html";

    /// <summary>
    /// 兑换码
    /// </summary>
    public static readonly string checkCDKey = "http://" + host + "/blockstory/key/checkCDKey.html";

    /// <summary>
    /// 错误日志
    /// </summary>
    public static readonly string insertExceptionLog = "http://" + host + "/blockstory/exception/insertExceptionLog.html";

    /// <summary>
    /// 设置Vip财富（充值完成）
    /// </summary>
    public static readonly string AddVIP = "http://" + host + "/blockstory/awards/addAwards.html";

    /// <summary>
    /// Vip充值(不包括完成)
    /// </summary>
    public static readonly string VIPSetPayURL = "http://" + host + "/blockstory/awards/setPay.html";

    /// <summary>
    /// 咪咕支付回调
    /// </summary>
    public static readonly string MiguCallBackUrl = "http://" + host + "/blockstory/PayCallback/migu.html";

    /// <summary>
    /// 注册账号
    /// </summary>
    public static readonly string RegisterAccount = "http://" + host + "/blockstory/user/addUserInfo.html";

    /// <summary>
    /// 设置账号密码
    /// </summary>
    public static readonly string SetAccountSecret = "http://" + host + "/blockstory/user/setPwd.html";

    /// <summary>
    /// 账号登录
    /// </summary>
    public static readonly string AccountLogin = "http://" + host + "/blockstory/user/login.html";

    /// <summary>
    /// 获取用户地图列表
    /// </summary>
    public static readonly string GetWorldList = "http://" + host + "/blockstory/user/getWorldList.html";

    /// <summary>
    /// 上传用户地图
    /// </summary>
    public static readonly string UploadWorld = "http://" + host + "/blockstory/user/uploadProfile.html";

    /// <summary>
    /// Undocumented counterpart of UploadWorld, using the matching download path in the same user
    /// segment.
    /// </summary>
    public static readonly string DownloadWorld = "http://" + host + "/blockstory/user/downloadProfile.html";

    /// <summary>
    /// 上传角色信息
    /// </summary>
    public static readonly string UploadCharacter = "http://" + host + "/blockstory/user/uploadCharacter.html";

    /// <summary>
    /// 下载角色信息
    /// </summary>
    public static readonly string DownloadCharacter = "http://" + host + "/blockstory/user/downloadCharacter.html";

    /// <summary>
    /// 获取角色列表
    /// </summary>
    public static readonly string GetCharacterList = "http://" + host + "/blockstory/user/getCharacterList.html";


    /// <summary>
    /// 修改账号密码
    /// </summary>
    public static readonly string ChangeAccountSecret = "http://" + host + "/blockstory/user/setPwd.html";

    /// <summary>
    /// 检查是否已设置登录密码
    /// </summary>
    public static readonly string checkHasPwd = "http://" + host + "/blockstory/user/checkHasPwd.html";

    /// <summary>
    /// 获取账号列表
    /// </summary>
    public static readonly string GetAccountsList = "http://" + host + "/blockstory/user/getAccounts.html";


    /// <summary>
    /// 检查服务器生成的签名
    /// </summary>
    public static readonly string checkSignature = "http://" + host + "/blockstory/check/checkSignature.html";

    /// <summary>
    /// 检查第三方平台绑定
    /// </summary>
    public static readonly string checkOtherLogin = "http://" + host + "/blockstory/user/checkOtherLogin.html";


    /// <summary>
    /// 上传云存档
    /// </summary>
    public static readonly string uploadToCloud = "http://" + host + "/blockstory/user/uploadAll.html";

    /// <summary>
    /// 从云存档下载存档信息
    /// </summary>
    public static readonly string DownloadFromCloudPath = "http://" + host + "/blockstory/user/downloadAllPath.html";

    /// <summary>
    /// 获取用户上传记录
    /// </summary>
    public static readonly string getUploadRecord = "http://" + host + "/blockstory/user/getUploadRecord.html";



    /// <summary>
    /// 添加奖励日志
    /// </summary>
    public static readonly string addAwardLog = "http://" + host + "/blockstory/awards/addAwardLog.html";

    /// <summary>
    /// 获取特惠奖励
    /// </summary>
    public static readonly string getSpecialAward = "http://" + host + "/blockstory/awards/getSpecialAward.html";

    /// <summary>
    /// 添加特惠奖励日志
    /// </summary>
    public static readonly string addSpecialAwardLog = "http://" + host + "/blockstory/awards/addSpecialAwardLog.html";

    /// <summary>
    /// 通过渠道和计费方式获取商品
    /// </summary>
    public static readonly string getTradeId = "http://" + host + "/blockstory/billing/getTradeIdWithChannelAndType.html";

    /// <summary>
    /// 获取商品详情
    /// </summary>
    public static readonly string getTradeItems = "http://" + host + "/blockstory/billing/getTradeItemsWithChannel.html";

    /// <summary>
    /// 添加支付日志
    /// </summary>
    public static readonly string addTradeItemsLog = "http://" + host + "/blockstory/billing/addTradeItemsLog.html";

    /// <summary>
    /// 钻石变动日志
    /// </summary>
    public static readonly string addDiamondChangeLog = "http://" + host + "/blockstory/billing/addDiamondChangeLog.html";

    /// <summary>
    /// 获取用户未完成的订单信息
    /// </summary>
    public static readonly string getUnfinishedOrders = "http://" + host + "/blockstory/billing/getUnfinishedOrders.html";
}
