using System;
using System.Globalization;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Protected int of the save data, in its plain form: it holds the number itself and is saved as the
/// number's text. Converts to and from int implicitly.
/// </summary>
public struct pint
{
	private int value;

	public pint(int value)
	{
		this.value = value;
	}

	public static implicit operator int(pint p)
	{
		return p.value;
	}

	public static implicit operator pint(int value)
	{
		return new pint(value);
	}

	/// <summary>
	/// What the save stores: the number's text, read back by Parse.
	/// </summary>
	public string EncryptForSave()
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads a value written by EncryptForSave (a plain JSON number is accepted too); a missing value
	/// is 0. Text that is no number throws FormatException while PintHelper.CheckSave is set, and
	/// is logged and read as 0 otherwise.
	/// </summary>
	public static pint Parse(JSONValue source)
	{
		if (source == null)
		{
			return new pint(0);
		}
		switch (source.Type)
		{
		case JSONValueType.Number:
		case JSONValueType.Long:
		case JSONValueType.Ulong:
			return new pint((int)source.Long);
		case JSONValueType.Null:
			return new pint(0);
		}
		int result;
		if (source.Type == JSONValueType.String
		    && int.TryParse(source.Str, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return new pint(result);
		}
		string message = "Wrong pint value at " + PintHelper.MemberPath + ": " + source;
		if (PintHelper.CheckSave)
		{
			throw new FormatException(message);
		}
		Debug.LogError(message);
		return new pint(0);
	}

	public override string ToString()
	{
		return value.ToString();
	}
}
