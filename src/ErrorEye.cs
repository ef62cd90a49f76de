/*
 * Captures exception logs from Unity, writes them to a text file under the persistent data path
 * and forwards each one to LDUtil. HandleLog runs as the log callback and only queues entries in a
 * static list. Update drains that list to disk once per frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;


public class ErrorEye : MonoBehaviour
{
    private string outpath;
    /// <summary>
    /// Static, so every instance shares one queue. Each exception adds two entries: first the
    /// message, then the stack trace.
    /// </summary>
    private static List<string> mWriteTxt = new List<string>();

    private void Awake()
    {
        //启动时清理上一次的log
        outpath = Application.persistentDataPath + "/outLog.txt";
        if (File.Exists(outpath))
        {
            File.Delete(outpath);
        }

        Application.RegisterLogCallback(HandleLog);
    }

    private void Update()
    { 
        try
        {
            if (mWriteTxt.Count > 0)
            {
                string[] temp = mWriteTxt.ToArray();
                foreach (string t in temp)
                {
                    // The file is reopened in append mode for every entry, so lines build up after
                    // Awake has deleted the old file.
                    using (StreamWriter outStream = new StreamWriter(outpath, true, Encoding.UTF8))
                    {
                        outStream.WriteLine(t);
                    }
                    // Removes the first equal entry from the live list. Looping over the ToArray
                    // snapshot keeps the loop valid while the list shrinks. If two queued strings
                    // are identical, each pass removes one of them.
                    mWriteTxt.Remove(t);
                }
            }
        }
        catch (Exception)
        {
            // If a write fails, the backlog is dropped and the component is disabled, so Update
            // stops retrying; then the error is rethrown.
            mWriteTxt.Clear();
            this.enabled = false;
            throw;
        }
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only LogType.Exception is recorded. Errors, warnings and plain logs are ignored.
        if (type == LogType.Exception)
        {
            // Phone info, channel index and version code are appended straight onto the message
            // with no separator.
            logString += GameCommon.s_PhoneMsg;
            logString += GameCommon.s_QD_Index;
            logString += GameCommon.versionCode;
            mWriteTxt.Add(logString);
            mWriteTxt.Add(stackTrace);

            LDUtil.instance.insertExceptionLog(logString, stackTrace);
        }
    }
}
