using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// No member has the value 3, so casting 3 to this enum gives an unnamed value.
/// </summary>
public enum DownloadStatusEnum
{
    /// <summary>
    /// 下载中
    /// </summary>
    Downloading = 0,
    /// <summary>
    /// 解压中
    /// </summary>
    Uncompressing = 1,
    /// <summary>
    /// 校验中
    /// </summary>
    Verifying = 2,
    /// <summary>
    /// 成功
    /// </summary>
    Success = 4,

    /// <summary>
    /// 下载错误
    /// </summary>
    Error_NetError = 5,
    /// <summary>
    /// 地图文件损坏
    /// </summary>
    Map_Broken = 6,
    /// <summary>
    /// 数据库解析错误
    /// </summary>
    Database_Error = 7,

    Download_Cancel = 8,
}


public enum EQDTYPE
{
    /// <summary>
    /// -1 means no channel. default(EQDTYPE) is 0, which names no member, so an unset field is not
    /// ET_NONE.
    /// </summary>
    ET_NONE = -1,
    ET_egame = 1,   // 1:  活珠(天上人间)
    ET_baidutieba = 2,   // 2:  百度贴吧
    ET_jinli = 3,   // 3:  金立
    ET_vivo = 4,   // 4:  步步高(vivo）
    ET_huawei = 5,   // 5:  华为
    ET_mz = 6,   // 6:  魅族
    ET_yyh = 7,   // 7:  联想(乐phone)
    ET_xiaomi = 8,   // 8:  小米
    ET_qihoo = 9,   // 9:  360（奇虎）
    ET_baiduduoku = 10,  // 10: 百度（多酷）
    ET_4399 = 11,  // 11: 4399
    ET_uc = 12,  // 12: uc（优视)
    ET_oppo = 13,  // 13: oppo
    ET_yyb = 14,  // 14: 应用宝
    ET_yybyouxizhongxin = 15,  // 15: 应用宝-游戏中心
    ET_yybyingyongshichang = 16,  // 16: 应用宝-应用市场
    ET_yybdingzhijiyingyongshangdian = 17,  // 17: 应用宝-定制机应用商店
    ET_yybdingzhijiyouxizhongxin = 18,  // 18: 应用宝-定制机游戏中心
    ET_yybqqliulanqi = 19,  // 19: 应用宝-QQ浏览器
    /// <summary>
    /// This value is 52, apart from the 1–42 run, so a loop over 1..42 skips it. Because the values
    /// are explicit, moving entries does not change their numbers.
    /// </summary>
    ET_yybqqguanjia = 52, // 52: 应用宝-QQ管家
    ET_baidu91 = 20,  // 20: 百度（91）
    ET_baidushoujizhushou = 21, // 21:百度手机助手
    ET_MM = 22,  // 22:移动MM
    ET_migu = 23,  // 23:咪咕
    ET_unicom = 24,  // 24:联通
    ET_anzhi = 25,  // 25:安智
    ET_dangle = 26,  // 26:当乐
    ET_kupai = 27,  // 27:酷派
    ET_leshi = 28,  // 28:乐视
    ET_lianxiangleshangdian = 29,  // 29:联想乐商店
    ET_lianxiangyouxizhongxin = 30,  // 30:联想游戏中心
    ET_luokuang = 31,  // 31:裸奔网络
    ET_meitu = 32,  // 32:美图
    ET_muzhiwan = 33,  // 33:木蚂蚁
    ET_sina = 34,  // 34:新浪
    ET_sougou = 35,  // 35:搜狗
    ET_wandoujia = 36,  // 36:豌豆荚
    ET_yiyonghui = 37,  // 37:易用汇
    ET_youku = 38,  // 38:优酷
    ET_youyishichang = 39,  // 39:悠悠
    ET_pptv = 40,  // 40:pptv
    ET_nduo = 41,  // 41:N多
    ET_ningmengzhushou = 42 // 42:柠檬手机助手
};
