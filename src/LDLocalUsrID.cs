/*
 * Ties local saves to one account. Start makes sure worlds/1.bin holds LDUtil.UID. When that file
 * has text, Start asks checkUserId whether the Int32 stored in a named .dat file under worlds
 * matches LDUtil.UserID. On a mismatch or a missing record, DeleteAll removes the character and
 * world data and the ID files are rewritten; UserDataPrefs keeps the .dat file name. _instance is
 * set in Awake so that Start can reach WriteID through it.
 */
using System;
using System.IO;
using UnityEngine;

public class LDLocalUsrID : MonoBehaviour {

	public string _path;

	/// <summary>
	/// 文件名称
	/// </summary>
	public string _name;

	/// <summary>
	/// 写入器
	/// </summary>
	public StreamWriter _streamWriter;

	/// <summary>
	/// 读取器
	/// </summary>
	public StreamReader _streamReader;

	/// <summary>
	/// 文件信息
	/// </summary>
	public FileInfo _fileInfo;

	public WorldManager worldManager;
	
	public string _text;
	
	public static LDLocalUsrID _instance;
	
	void Awake(){
		_instance = this;
	}
		
	void Start () {
		// All paths sit under persistentDataPath/worlds, which is created here so the later reads
		// and writes have a folder.
		_path = Application.persistentDataPath + "/worlds";
		if (!Directory.Exists(_path)) {
			Directory.CreateDirectory(_path);
		}
		_name = "1.bin";
		_fileInfo = new FileInfo(_path + "//" + _name);
		if (_fileInfo.Exists) {
			try {
                _streamReader = File.OpenText(_path + "//" + _name);
				_text = _streamReader.ReadToEnd();
				_streamReader.Close();
				// An existing but empty 1.bin is left as it is, and no account check runs.
				if (!string.IsNullOrEmpty(_text)) {
					if (!this.checkUserId()) {
						// This runs after checkUserId, which may already have called DeleteAll and
						// rewritten the .dat file, so on a mismatch the deletion runs twice.
						DeleteAll();
                        //备份-usrId 使用的角色备份
                        _instance.WriteID();
                    }
				}
			}
			catch {
				// Any read or check failure ends Start without deleting or writing anything.
				return;
			}
			finally {
				if (_streamReader != null) {
					_streamReader.Close();
				}
			}


		}
		else {
			// First run: 1.bin does not exist yet, so it is created with the current UID and no
			// account check is made.
			WriteID();
		}
	}
    /// <summary>
    /// 判定userid和角色文件内的userid是否匹配
    /// </summary>
    /// <returns></returns>
    public bool checkUserId()
    {
        string dir = Application.persistentDataPath + "/worlds";
        // The .dat name is a 16-character random string made below and recorded by WriteUserId; an
        // empty value means none is recorded.
        string fileName = UserDataPrefs.GetInstance().GetWorldDataName();
        if (!string.IsNullOrEmpty(fileName))
        {
            FileInfo fileInfo = new FileInfo(dir + "//" + fileName + ".dat");
            if (fileInfo.Exists)
            {
                FileStream fs = null;
                BinaryReader r = null;
                try
                {
                    fs = new FileStream(fileInfo.ToString(), FileMode.Open, FileAccess.Read);
                    r = new BinaryReader(fs);
                    // Four bytes are read as a little-endian Int32 and turned into decimal text,
                    // so a stored 42 matches only a UserID of "42". A file shorter than four bytes
                    // throws EndOfStreamException, which is an IOException and so lands in the
                    // catch.
                    string readString = string.Empty + r.ReadInt32();
                    if (!string.IsNullOrEmpty(readString))
                    {
                        if (!readString.Equals(LDUtil.UserID))
                        {
                            r.Close();
                            DeleteAll();
                            //备份-usrId 使用的角色备份
                            _instance.WriteUserId(fileName);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                catch (IOException e)
                {
                    Debug.LogException(e);
                    // An unreadable record names no other account, so the saves stay.
                    return true;
                }
                finally
                {
                    if (r != null)
                        r.Close();
                    if (fs != null)
                        fs.Close();
                }
            }
            else
            {
                //本地记录usrid的dat文件被删除，备份固定角色，并重新生成新的文件名并返回false
                fileName = RandomUtils.generateString(16);
                // A fresh name is used rather than the recorded one, and WriteUserId points
                // UserDataPrefs at it.
                WriteUserId(fileName);
                //返回false删除本地角色的动作是在DeleteAll内执行
                return false;
            }
            
        }
        else
        {
            // With no recorded name, a record is made for the current user and the existing saves
            // are kept.
            fileName = RandomUtils.generateString(16);
            WriteUserId(fileName);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 备份接口一：网络上有关联ID，角色数据不存在或者角色ID是新的
    /// </summary>
    /// <param name="fileName"></param>
    public void WriteUserId(string fileName)
    {
        
        string dir = Application.persistentDataPath + "/worlds";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        FileInfo fileInfo = new FileInfo(dir + "//" + fileName + ".dat");
        FileStream fs;
        if (!fileInfo.Exists)
        {
            // OpenWrite does not truncate, so in an existing file only the first four bytes are
            // overwritten.
            fs = fileInfo.Create();
        }
        else
        {
            fs = fileInfo.OpenWrite();
        }
        BinaryWriter w = new BinaryWriter(fs);
        // int.Parse throws FormatException if UserID is not a plain integer, and it does so before
        // any byte is written.
        int usrId = int.Parse(LDUtil.UserID);
        w.Write(usrId);
        w.Flush();
        w.Close();
        fs.Close();
        //更新文件名记录
        UserDataPrefs.GetInstance().SetWorldDataName(fileName);
    }
	public void WriteID()
	{
		try {
			// CreateText replaces any existing 1.bin; errors are swallowed.
			_streamWriter = _fileInfo.CreateText();
			_text = LDUtil.UID;
			_streamWriter.Write(_text);
		}
		catch {
			return;
		}
		finally {
			if (_streamWriter != null) {
				_streamWriter.Close();
			}
		}
	}

	private void DeleteAll()
	{
		//deleteb the local character dat.
		string path = Application.persistentDataPath + "/worlds";
		if(Directory.Exists(path))
		{
			// Only subdirectories of worlds are removed through WorldManager, so the .dat ID file
			// and 1.bin, which sit directly in worlds, remain.
			string[] dirs = Directory.GetDirectories(path);
			foreach (string dir in dirs)
			{
				DirectoryInfo info = new DirectoryInfo(dir);
				worldManager.Delete(info.Name);
			}
		}
		
		path = Application.persistentDataPath + "/characters";
		if(Directory.Exists(path))
		{
			int fileCount = Directory.GetFiles(path).Length;
			string[] fileArray = Directory.GetFiles(path);
			for(int i =0; i< fileCount; i++)
			{
				string file = fileArray[i];
				FileInfo info = new FileInfo(file);
				// config.dat in characters is kept; every other file there is deleted.
				if(info.Name.Equals("config.dat"))
				{
					continue;
				}
				File.Delete(info.FullName);
			}
		}
	}
}
