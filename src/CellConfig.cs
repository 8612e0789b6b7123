/*
 * Describes board rows and their cells for level data, each convertible to and from a JSON object
 * tagged with its type name in "_t". A Row is either built blank from its row number or filled by
 * deserializing each cell in a "cells" array. A CellConfig stores its three enum fields as their
 * names passed through Utils.EncodeNonAsciiCharacters, and reads them back with
 * Utils.DecodeEncodedNonAsciiCharacters and Enum.Parse, falling back to a default for each field
 * that is empty or fails to parse.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class Row
{
    public List<CellConfig> cells;

    public Row() {}
    public Row(int rowNumber, int maxColumnCount)
    {
        // Even rows get the full width and odd rows one cell fewer. With maxColumnCount 10, row 0
        // has 10 cells and row 1 has 9.
        int columnCount = (rowNumber % 2 == 0) ? maxColumnCount : maxColumnCount - 1;
        cells = new List<CellConfig>();
        for(int i = 0; i<columnCount; ++i)
        {
            cells.Add(new CellConfig());
        }
    }

    public static Row Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static Row DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        
        Row result = new Row();
        var jsonCells = source.GetArray("cells");
        // Without a "cells" array, cells stays null, and SerializeJson then omits the key.
        if (jsonCells != null)
        {
            result.cells = new List<CellConfig>();
            foreach (JSONValue itemAsJson in jsonCells)
            {
                // A non-object element yields whatever DeserializeJson returns for its Obj; a null
                // Obj adds a null cell to the list.
                CellConfig itemConfig = CellConfig.DeserializeJson(itemAsJson.Obj);
                result.cells.Add(itemConfig);
            }
        }
        return result;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", "Row");

        if (cells != null)
        {
            JSONArray items = new JSONArray();
            foreach (var item in cells)
            {
                if (items != null)
                    items.Add(item.SerializeJson());
            }
            jsonObject.Add("cells", items);
        }
        return jsonObject;
    }
}

[Serializable]
public class CellConfig
{
	public static int ColorOffset = 1;
	#region Custom fields

    public ItemKind startItem;
    public ColorKind startColor;
	public int param=10;
    public CellKind cellKind;

    #endregion

    #region Json deserialization

    public static CellConfig Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static CellConfig DeserializeJson(JsonObject source)
    {
        if (source == null)
        {
           
            return null;
        }
        CellConfig result = new CellConfig();
        // Each enum is first set to its default, so a missing, empty or unparseable value leaves
        // that default in place. The failure is only logged.
        result.startItem = ItemKind.None;
        try
        {
            var itemKindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("startItem"));

            if (itemKindStr != string.Empty)
            {
                // Enum.Parse is case-sensitive here and also accepts numeric strings, so a number
                // is stored even if it names no defined member.
                result.startItem = (ItemKind)System.Enum.Parse(typeof(ItemKind), itemKindStr);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }

		result.startColor = ColorKind.Random;

        try
        {
            var itemColorStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("startColor"));


            if (itemColorStr != string.Empty)
            {
                result.startColor = (ColorKind)System.Enum.Parse(typeof(ColorKind), itemColorStr);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }

        result.cellKind = CellKind.Normal;
        try
        {
            var cellKindStr = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("cellKind"));

            if (cellKindStr != string.Empty)
            {
                result.cellKind = (CellKind)System.Enum.Parse(typeof(CellKind), cellKindStr);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Enum parse error " + ex);
        }

		// The long value is narrowed to int, and any value read here replaces the field's initial
		// 10.
		result.param = (int)source.GetLong("param");
        return result;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject
                   {
                       { "_t", "CellConfig" },

                       { "startItem", Utils.EncodeNonAsciiCharacters(startItem.ToString()) },
                       { "startColor", Utils.EncodeNonAsciiCharacters(startColor.ToString()) },
                       { "cellKind", Utils.EncodeNonAsciiCharacters(cellKind.ToString()) },
                       { "param", param },

                   };
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Returns a constant true; no cell state is checked.
    /// </summary>
    public bool isAvalable
    {
        get {return true;}
    }

    /// <summary>
    /// Only Normal, Bomb and Lock count as colored kinds. GamePrefabs also picks Linked prefabs by
    /// color, but Linked is not included here.
    /// </summary>
    public static bool HasColor(ItemKind itemKind)
    {
        return itemKind == ItemKind.Normal || itemKind == ItemKind.Bomb || itemKind == ItemKind.Lock;
    }

    /// <summary>
    /// Returns a constant false.
    /// </summary>
    public bool IsCellOverCandy()
    {
        return false;
    }

    public void Clear()
    {
        // Unlike SetDefault, this leaves the cell empty (ItemKind.None). The two differ only in
        // startItem, and neither touches param.
        cellKind = CellKind.Normal;
        startItem = ItemKind.None;
        startColor = ColorKind.Random;
    }

    public void SetDefault()
    {
        cellKind = CellKind.Normal;
        startItem = ItemKind.Normal;
        startColor = ColorKind.Random;
    }
    #endregion
}
