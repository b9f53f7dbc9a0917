/*
 * Holds design-table data as a ScriptableObject asset: a list of tables, each a file name with
 * rows, and each row an id plus its columns as key-value pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 策划表数据：由配置表打包成的 ScriptableObject
/// </summary>
public class ConfigData : ScriptableObject
{
    public List<TableData> tableList = new List<TableData>();
}

[Serializable]
public class TableData
{
    public string filename;
    public List<RowData> rowList = new List<RowData>();
}

[Serializable]
public class RowData
{
    public string id;
    public List<keyToValue> valueList = new List<keyToValue>();
}

/// <summary>
/// 键值对：行中的一列，也是按列查询的条件
/// </summary>
[Serializable]
public class keyToValue
{
    public string key;
    public string value;
}
