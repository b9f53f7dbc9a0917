/*
 * A lazily created singleton that loads one ConfigData asset from an asset bundle and answers
 * lookups on it. The LoadConfigData coroutine must finish before any lookup, because every query
 * starts from configData. Tables hold rows and rows hold key/value pairs, and all of them are
 * searched linearly with ordinal string equality. GetTable, GetRow and GetValue build on one
 * another, and the getRowData methods filter a table's rows by one or more key/value pairs. A
 * missing table, row or key is usually logged and yields null or an empty string instead of an
 * exception.
 */
using UnityEngine;
using System.Collections;

//对数据处理库的封装

public class ConfigDataHelper
{
    private ConfigDataHelper()
    {
    }

    public ConfigData configData;
    readonly string PERSISTENTDATAPATH = Application.persistentDataPath + "/";
    private static ConfigDataHelper instance;


    public static ConfigDataHelper GetInstance()
    {
        if (instance == null)
        {
            instance = new ConfigDataHelper();
        }
        return instance;
    }

	public IEnumerator LoadConfigData(){
		string filename = "file://" + Application.streamingAssetsPath + "/configdata_editor.unity3d";
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            filename = LoadResAtStreamAssets() + "configdata_android.unity3d";
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer){
            filename = LoadResAssetsPath() + "configdata_ios.unity3d";
			Debug.Log("excel fiilename:" + filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filename = LoadResAssetsPath() + "configdata_android.unity3d";
        }
		
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(filename);
		yield return request;
		
		// If the bundle fails to load, the coroutine stops with a UnityException and configData is
		// left unchanged.
		if (request.assetBundle == null)
		{
			throw new UnityException("加载配置表出错!");
		}
		
		AssetBundle bundle = request.assetBundle;
		AssetBundleRequest abr = bundle.LoadAssetAsync("ConfigData", typeof(Object));
		yield return abr;
		configData = abr.asset as ConfigData;
		// Unload(false) releases the bundle but keeps the ConfigData asset already loaded, so
		// configData stays valid.
		bundle.Unload(false);
		bundle = null;

        Debug.Log("load data finish " + configData);
		yield return null;
	}
	
	
	public static string LoadResAssetsPath() {
		return Application.persistentDataPath + "/";
	}
	//游戏跟目录路径
	public static string LoadResAtStreamAssets() {
		if (Application.platform == RuntimePlatform.Android) {
			// On Android this path points inside the application package under its assets folder
			// instead of to a plain directory.
			return Application.dataPath + "!assets" + "/";
		}
		return Application.streamingAssetsPath + "/";
	}
    /// <summary>
    /// 获取某个表
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public TableData GetTable(string filename)
    {
        // Returns the first table whose filename matches; later tables with the same name are
        // never reached. Throws if configData has not been loaded.
        for (int i = 0; i < configData.tableList.Count; i++)
        {
            if (configData.tableList[i].filename == filename)
            {
                return configData.tableList[i];            
            }
        }
        Debug.Log("cound not found file:" + filename);
        return null;
    }


    /// <summary>
    /// 获取表中的行
    /// </summary>
    /// <param name="filename">表名</param>
    /// <param name="id">行的ID</param>
    /// <returns></returns>
    public RowData GetRow(string filename, string id)
    {
        // A missing table returns null without a second log, since GetTable already logged it; a
        // missing id is logged here.
        TableData tableData = GetTable(filename);
        if (tableData !=null)
        {
            for (int i = 0; i < tableData.rowList.Count; i++)
            {
                if (tableData.rowList[i].id == id)
                {
                    return tableData.rowList[i];
                }
            }
            Debug.Log("cound not found id:" + id + "  in file:" + filename);
            return null;
        }
        return null;
    }

    public RowData GetRow(TableData table, string id)
    {
        // Same search as the overload above, but on a table the caller already holds; table must
        // not be null.
        for (int i = 0; i < table.rowList.Count; i++)
        {
            if (table.rowList[i].id == id)
            {
                return table.rowList[i];
            }
        }
        Debug.Log("cound not found id:" + id + "  in file:" + table.filename);
        return null;
    }


    /// <summary>
    /// 获取行中某个key的值
    /// </summary>
    /// <param name="id"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetValue(RowData row, string key)
    {
        // Returns the value of the first pair with this key. A missing key gives string.Empty, and
        // the filters below compare that like any other value, so filtering for "" also matches
        // rows that lack the key.
        for (int i = 0; i < row.valueList.Count; i++)
        {
            if (row.valueList[i].key == key)
            {
                return row.valueList[i].value;
            }
        }
        Debug.Log("cound not found key:" + key + " in id:" + row.id);
        return string.Empty;
    }

    public string GetValue(TableData table, string id, string key)
    {
        
        RowData rowData = GetRow(table, id);
        if (rowData !=null)
        {
            return GetValue(rowData, key);        
        }
        return string.Empty;
    }

    /// <summary>
    /// A failure at any level returns string.Empty, so callers cannot tell a missing table, row or
    /// key from a stored empty value.
    /// </summary>
    public string GetValue(string filename, string id, string key)
    {
        TableData tableData = GetTable(filename);
        if (tableData != null)
        {
            return GetValue(tableData, id, key);
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public System.Collections.Generic.List<RowData> getRowDataByKeyValue(string tableName, string key, string value)
    {
        // Matches are collected in table order.
        System.Collections.Generic.List<RowData> list = new System.Collections.Generic.List<RowData>();
        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {
            string _value = GetValue(tableRowList[i], key);
            if (_value == value)
            {
                list.Add(tableRowList[i]);
            }
        }
        // An empty result becomes null rather than an empty list, so callers must check for null.
        if (list.Count == 0)
        {
            Debug.Log("没有对应的数据 " + tableName);
            list = null;
            return list;
        }
        else
        {
            return list;
        }
 
    }

    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public RowData getRowDataByKeyValueFirst(string tableName, string key, string value)
    {
        
        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        // Stops at the first matching row in table order.
        for (int i = 0; i < tableRowList.Count; i++)
        {
            string _value = GetValue(tableRowList[i], key);
            if (_value == value)
            {
                return tableRowList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public System.Collections.Generic.List<RowData> getRowDataByKeyValue(TableData data, string key, string value)
    {
        System.Collections.Generic.List<RowData> list = new System.Collections.Generic.List<RowData>();
        // data must not be null; as in the table-name overload, no match returns null.
        System.Collections.Generic.List<RowData> tableRowList = data.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {
            string _value = GetValue(tableRowList[i], key);
            if (_value == value)
            {
                list.Add(tableRowList[i]);
            }
        }
        if (list.Count == 0)
        {
            Debug.Log("没有对应的数据 " + data.filename);
            list = null;
            return list;
        }
        else
        {
            return list;
        }
        
    }

    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>

    public System.Collections.Generic.List<RowData> getRowDataBykeyValueList(string tableName, keyToValue[] list)
    {
        System.Collections.Generic.List<RowData> listReturn = new System.Collections.Generic.List<RowData>();
        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {

            // A row is kept only if every pair matches, and the break stops at the first mismatch.
            // An empty pair array matches every row.
            bool allMatch = true;
            for (int j = 0; j < list.Length; j++)
            {
                keyToValue kEntry = list[j];
                string _value = GetValue(tableRowList[i], kEntry.key);
                if (_value != kEntry.value)
                {
                    allMatch = false;
                    break;
                 
                }
           
            }
            if (allMatch)
            {
                listReturn.Add(tableRowList[i]);
            }
            
        }
        if (listReturn.Count == 0)
        {
            Debug.Log("没有对应的数据 " + tableName);
            listReturn = null;
            return listReturn;
        }
        else
        {
            return listReturn;
        }
    }

    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public RowData getRowDataBykeyValueList(string tableName, params string[] param)
    {
        // param is read as key, value pairs: ("id","3","type","1") gives size 2 and checks id=3,
        // then type=1. Because size rounds down, an odd last element is ignored, and empty params
        // return the first row.
        int size = param.Length / 2;
        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {
            bool allMatch = true;
            for (int j = 0; j < size; j++)
            {
                int k = j * 2;
                string key = param[k];
                string value = param[k + 1];

                string _value = GetValue(tableRowList[i], key);
                if (_value != value)
                {
                    allMatch = false;
                    break;

                }
            }
            if (allMatch)
            {
                return tableRowList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 获取数 !!!警告： 注意把持续时间和资源路径单独拿出来设置  不然单技能和多技能里面要配置多遍
    /// </summary>
    // <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public System.Collections.Generic.List<RowData> getRowDataBykeyValueRows(string tableName, params string[] param)
    {
        System.Collections.Generic.List<RowData> list = new System.Collections.Generic.List<RowData>();
        int size = param.Length / 2;
        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {
            bool allMatch = true;
            for (int j = 0; j < size; j++)
            {
                int k = j * 2;
                string key = param[k];
                string value = param[k + 1];
                
                string _value = GetValue(tableRowList[i], key);
                if (_value != value)
                {
                    allMatch = false;
                    break;

                }
            }
            if (allMatch)
            {
                list.Add(tableRowList[i]);
            }
        }
        // Unlike the other list queries, no match returns an empty list; null comes only from a
        // missing table.
        return list;
    }


    /// <summary>
    /// Returns the first row, in table order, that matches every pair; an empty array returns the
    /// first row.
    /// </summary>
    public RowData getRowDataBykeyValueListFirst(string tableName, keyToValue[] list)
    {

        TableData table = GetTable(tableName);
        if (table == null)
        {
            return null;
        }
        System.Collections.Generic.List<RowData> tableRowList = table.rowList;
        for (int i = 0; i < tableRowList.Count; i++)
        {

            bool allMatch = true;
            for (int j = 0; j < list.Length; j++)
            {
                keyToValue kEntry = list[j];
                string _value = GetValue(tableRowList[i], kEntry.key);
                if (_value != kEntry.value)
                {
                    allMatch = false;
                    break;

                }

            }
            if (allMatch)
            {
                return tableRowList[i];
            }

        }
        return null;
      
    }
}
