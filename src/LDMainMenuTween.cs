/*
 * Records menu items' starting local positions and tweens the items in and out with iTween. Start
 * preloads the listed characters into the font's dynamic texture, sets the static instance and
 * fills poses from each item. Show moves the items back to those positions in one second and
 * activates them, while Hide moves them d units along y over five seconds. Show and Hide both read
 * poses, so they need Start to have run.
 */
using System.Collections;
using UnityEngine;

public class LDMainMenuTween : MonoBehaviour
{
    public float d = 0f;
    public GameObject[] items;

    [HideInInspector]
    public Vector3[] poses;

    public static LDMainMenuTween instance;
    public GameObject WorldManager;
    public GameObject closeBtn;
    public UnityEngine.UI.Text verText;
    public ParticleSystem ps = null;

    // Use this for initialization
    void Start()
    {
        //初始化2D字符库文本
        string str = "0123456789qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM~`!@#$%^&*()-=_+{}[]:;\"\"'|,.<>/?载入成功同步金矿石关于无法购买昵称开通签到奖励仅限花费元钻不足解锁创建新地图边界掉落第三人每日活动角色世发送弹幕好友列表添加领取获得更多物品扩大背包兑换分享闭合即将放平台上传种已提升最魔值战斗备份飞行速度启快以及登陆空岛的能力简单指数请输宠名确保内至少有个间正在处理一订您效期你定要删除吗各项异性筛选水中驶返回移操纵杆天气果走杂技点钥匙互区子自存隔资料玩家复方向莱涅校准倾斜该车座挂像鼠标滑驾盘旋转敏感经验时下呼吸计器查看距离降梯前生命越健康会觉爽屏截辨率游戏结束重置所进和设作还原今继续燃油择亮闻商店质量主题错误倒轴意利文免受伤害如喜欢泳探索深海寻找史诗级怪或是那么非莫属声音俄语马退出副本朋邀被风尘故事葡萄牙想使用穿过击这里连接示拖胜败乃兵常年来可拾先打吧造模式奇妙筑源等剧情学习制容完整版左手弓杀死远强但必须箭才按键触捷窗口装普跳跃从任挖攻射检测控漂显罗失掘剑袋始火药右据警告改变块极因此而低雷龙态抗锯齿投当务达工电机应垂直帮助面范围語之骑乘暴与相了两倍亡次后丢小饰我菜阿拉戈克页恢袭敌停止湿交具盔甲剩余枪些财富轮字只母格消雾浓现英圆圈其介绍说明并长摞道根然另插槽拆近程武去把砍颜混染就给他们红黄蓝配比刷盾牌糊否婆灵真棒略认震困难粒德九头蛇旦很便宜且体者视材描述评价补言星亚韩植素试管默支持预览片未起箱床社卸适摄景乐晃收国野对它身施条读满为需释心候拥立引西班优惠券拍照码录段频短钮高目湾位够没柄礼哦锤铁锻维修随草挡类型封扮演北京卓科公司客服话号";
        UIFont MyFont = Resources.Load<UIFont>("Fonts/Cooper");
        //contentFont设置的是dynamicFont，这样做可以将2D贴图打到一张贴图上，而不会多次生成
        MyFont.dynamicFont.RequestCharactersInTexture(str);
        //初始化游戏内的静态变量
        instance = this;
        // poses[i] pairs with items[i], so items must not change length after Start.
        poses = new Vector3[items.Length];
        for (int i = 0; i < items.Length; ++i)
        {
            poses[i] = items[i].transform.localPosition;
        }
        verText.text = "版本号: 13.0.4";
    }

    public void Show()
    {
        //每个元素执行一个运动动画

        for (int i = 0; i < items.Length; ++i)
        {
            Hashtable ht = new Hashtable();
            ht.Add("position", poses[i]);
            ht.Add("time", 1f);
            ht.Add("islocal", true);
            iTween.MoveTo(items[i], ht);
            items[i].gameObject.SetActive(true);
        }
    }


    public void ExitBuyDiamondSelect()
    {
        // Clicks both tween components on the object named BuyDiamond; GameObject.Find looks only
        // among active objects.
        GameObject.Find("BuyDiamond").GetComponent<UIButtonTweenMenu>().OnClick();
        GameObject.Find("BuyDiamond").GetComponent<UIButtonTween>().OnClick();
    }

    public void Hide()
    {
        for (int i = 0; i < items.Length; ++i)
        {
            Hashtable ht = new Hashtable();
            // With d = 0 the items stay where they are; a negative d moves them down.
            ht.Add("position", (poses[i] + new Vector3(0, d, 0)));
            ht.Add("time", 5f);
            ht.Add("islocal", true);
            iTween.MoveTo(items[i], ht);
        }
    }
}
