/*
 * Picks a random line from the matching array for each event, passes it through T.NPC_Speak and
 * shows it in speakBubble, but only while meshWillRender reports the mesh as rendered. Talk is
 * ordinary speech. It is dropped while canSpeak is false or priority is true, and it starts a
 * cooldown of nextDelay seconds even when nothing was shown. HighPriorityTalk ignores the cooldown
 * and sets priority for nextDelay seconds, which silences Talk during that time. Start loops every
 * 35 seconds while randomSpeak has entries.
 */
using UnityEngine;
using System.Collections;

public class SpeakBubbleControl : MonoBehaviour
{

    public AISpeakBubbleControl speakBubble;
    public MeshWillRender meshWillRender;//隐藏

    /// <summary>
    /// 随机说话结点 召唤
    /// </summary>
    public string[] randomSpeak;
    /// <summary>
    /// 攻击
    /// </summary>
    public string[] attackSpeak;
    /// <summary>
    /// 恐吓
    /// </summary>
    public string[] scarySpeak;
    /// <summary>
    /// 击杀
    /// </summary>
    public string[] killSpeak;
    /// <summary>
    /// 饥饿入死亡
    /// </summary>
    public string[] hungerSpeak;
    /// <summary>
    /// 拾取 只有守卫有效
    /// </summary>
    public string[] collectLoot;
    /// <summary>
    /// 升级
    /// </summary>
    public string[] lvlUp;

    /// <summary>
    /// 优先级
    /// </summary>
    [System.NonSerialized]
    public bool priority = false;
    /// <summary>
    /// 允许说话
    /// </summary>
    [System.NonSerialized]
    public bool canSpeak = true;
    /// <summary>
    /// 攻击
    /// </summary>
    public void AttackSpeak()
    {
        // An empty array makes the event silent.
        if ( attackSpeak.Length > 0 )
        {
            string text = attackSpeak[ UnityEngine.Random.Range( 0, attackSpeak.Length ) ];
            Talk( T.NPC_Speak( text ), 2.5f, 5, 30 );
        }
    }

    public void ScarySpeak()
    {
        if ( scarySpeak.Length > 0 )
        {
            string text = scarySpeak[ UnityEngine.Random.Range( 0, scarySpeak.Length ) ];
            // Scary lines stay up longer than attack lines: 5 s shown and a 7 s cooldown before
            // the next ordinary line.
            Talk( T.NPC_Speak( text ), 5, 7, 30 );
        }
    }

    public void KillSpeak()
    {
        if ( killSpeak.Length > 0 )
        {
            string text = killSpeak[ UnityEngine.Random.Range( 0, killSpeak.Length ) ];
            // Kills use the priority path, so they show even during a cooldown and block ordinary
            // lines for 5 s.
            HighPriorityTalk( T.NPC_Speak( text ), 2.5f, 5, 30 );
        }
    }

    public void CollectLootSpeak()
    {
        if ( collectLoot.Length > 0 )
        {
            string text = collectLoot[ UnityEngine.Random.Range( 0, collectLoot.Length ) ];
            Talk( T.NPC_Speak( text ), 2.5f, 5, 30 );
        }
    }

    public void HungerSpeak( int quality )
    {
        if ( hungerSpeak.Length > 0 )
        {
            // quality is used directly as the index, so it must lie between 0 and
            // hungerSpeak.Length - 1.
            string text = hungerSpeak[ quality ];
            Talk( T.NPC_Speak( text ), 2.5f, 5, 30 );
        }

    }

    public void LvlUpSpeak()
    {
        if ( lvlUp.Length > 0 )
        {
            string text = lvlUp[ UnityEngine.Random.Range( 0, lvlUp.Length ) ];
            HighPriorityTalk( T.NPC_Speak( text ), 5, 7, 25 );
        }

    }
    /// <summary>
    /// 禁止说话事件
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator CanSpeak( float time )
    {
        //说话完毕后给个右键呼出对话框的空闲时间
        canSpeak = false;
        // Uses the pause-aware wait, so the cooldown does not run out while the game is paused.
        yield return StartCoroutine( Helper.WaitForSecondsWithPause( time ) );
        canSpeak = true;
    }
    /// <summary>
    /// 禁止随机说话
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator Priority( float time )
    {

        // Overlapping calls each run their own coroutine, and the first to finish clears priority
        // even if a later call's time has not yet passed.
        priority = true;
        yield return StartCoroutine( Helper.WaitForSecondsWithPause( time ) );
        priority = false;
    }

    /// <summary>
    /// 以文本形式，内容的时间最大值，间隔时间最大值，打字机速度
    /// </summary>
    /// <param name="text"></param>
    /// <param name="textTime"></param>
    /// <param name="nextDelay"></param>
    /// <param name="typeSpeed"></param>
    public void Talk( string text, float textTime, float nextDelay, int typeSpeed )
    {
        if ( speakBubble != null && canSpeak == true && priority == false )
        {
            // The cooldown below starts whether or not the bubble was shown, so an off-screen NPC
            // still uses up its turn.
            if ( meshWillRender != null && meshWillRender.nowIsRender == true )
            {
                speakBubble.Speak( text, textTime, typeSpeed );
            }
            StartCoroutine( CanSpeak( nextDelay ) );
        }
    }
    /// <summary>
    /// 拥有优先级属性的对话，不足之处：误差值大
    /// </summary>
    /// <param name="text"></param>
    /// <param name="textTime"></param>
    /// <param name="nextDelay"></param>
    /// <param name="typeSpeed"></param>
    public void HighPriorityTalk( string text, float textTime, float nextDelay, int typeSpeed )
    {
        if ( speakBubble != null )
        {
            // Priority is set even when the mesh is not rendered.
            StartCoroutine( Priority( nextDelay ) );
            if ( meshWillRender != null && meshWillRender.nowIsRender == true )
            {
                speakBubble.PrioritySpeak( text, textTime, typeSpeed );
            }
        }
    }

    /// <summary>
    /// 守卫说话
    /// </summary>
    /// <returns></returns>
    public IEnumerator Start()
    {
        // Each pass shows text for up to 15 s with a 20 s cooldown, then waits 35 s; an empty
        // randomSpeak ends the coroutine at once.
        while ( randomSpeak.Length > 0 )
        {
            string rnd_text = randomSpeak[ UnityEngine.Random.Range( 0, randomSpeak.Length ) ];
            Talk( T.NPC_Speak( rnd_text ), 15, 20, 30 );
            yield return StartCoroutine( Helper.WaitForSecondsWithPause( 35 ) );
        }
    }
}
