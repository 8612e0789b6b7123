using System;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// An artifact the player owns, kept in Progress.Artifacts; its balance is in
/// ArtifactsSetup.Artifacts under its Kind.
/// </summary>
public class Artifact
{
	public ArtifactKind Kind;

	/// <summary>
	/// From 1 up to the kind's MaxArtifactLevel.
	/// </summary>
	public int Level = 1;

	public Artifact()
	{
	}

	public static Artifact Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	/// <summary>
	/// Returns null for a null source. An unknown kind name falls back to None.
	/// </summary>
	public static Artifact DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		Artifact artifact = new Artifact();

		PintHelper.PushMemberName("Kind");
		artifact.Kind = ArtifactKind.None;
		try
		{
			string kind = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("Kind"));
			if (kind != string.Empty)
			{
				artifact.Kind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), kind);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Enum parse error " + ex);
		}
		PintHelper.PopMemberName();

		PintHelper.PushMemberName("Level");
		artifact.Level = (int)source.GetLong("Level");
		PintHelper.PopMemberName();

		return artifact;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("_t", "Artifact");

		PintHelper.PushMemberName("Kind");
		jsonObject.Add("Kind", Utils.EncodeNonAsciiCharacters(Kind.ToString()));
		PintHelper.PopMemberName();

		PintHelper.PushMemberName("Level");
		jsonObject.Add("Level", Level);
		PintHelper.PopMemberName();

		return jsonObject;
	}
}
