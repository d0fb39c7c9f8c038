using Newtonsoft.Json;
using System;
using System.IO;

/// <summary>
/// 저장한 데이터를 읽고, 적용하고 파일 생성 등을 관리하는 클래스
/// </summary>
public class SaveDataManager : SingleTonNoMono<SaveDataManager>
{
    public string FolderName = string.Empty;

    public void Save<T>(T data) where T : new()
    {
        string Path = UnityEngine.Application.persistentDataPath;
        string SaveText = JsonConvert.SerializeObject(data);
        StreamWriter writer;

        // One file per type, named by its full type name, so two types never share a save.
        var file = new FileInfo(Path + "//" + typeof(T).FullName + ".txt");
        if (file.Exists)
        {
            file.Delete();
        }

        writer = file.CreateText();
        writer.WriteLine(SaveText);
        writer.Close();
        writer.Dispose();
    }

    public T Get<T>() where T : new()
    {
        string Path = UnityEngine.Application.persistentDataPath;
        StreamReader read = null;
        string typeName = typeof(T).FullName;

        try
        {
            read = File.OpenText(Path + "//" + typeName + ".txt");
        }
        catch (Exception)
        {

            // Runs when opening fails for any reason, not just a missing file; it writes a fresh
            // default object, replacing a file that exists but could not be opened.
            Save(default(T) == null ? new T() : default(T));
            read = File.OpenText(Path + "//" + typeName + ".txt");
        }

        string output = string.Empty;
        string line = read.ReadLine();
  
        if (line == null || line == string.Empty)
        {
            if (read != null)
            {
                read.Close();
                read.Dispose();
            }

            // An empty or blank first line counts as no data: the file is rewritten with a new
            // default and loading restarts, so a file that stays empty would recurse without end.
            Save(default(T) == null ? new T() : default(T));
            return Get<T>();
        }
      

        while (line != null)
        {
            output += line;
            line = read.ReadLine();
        }


        if (read != null)
        {
            read.Close();
            read.Dispose();
        }

        // Lines are joined without separators, so newlines inside the JSON text are dropped before
        // parsing.
        return JsonConvert.DeserializeObject<T>(output);

    }

}
