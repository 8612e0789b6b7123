using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Abstract level requirements.
/// </summary>
public abstract class LevelRequirements
{
	/// <summary>
	/// Returns true if level could be played now.
	/// </summary>
	/// <param name="campaign">Campaign.</param>
	/// <returns>True if level could be played.</returns>
	public abstract bool Fits(Campaign campaign);

	/// <summary>
	/// Returns true if level require that some of your friends play it successfully. 
	/// </summary>
	/// <returns>True if it is.</returns>
	public virtual bool IsFriends()
	{
		return false;
	}

	/// <summary>
	/// Returns true if level require that you spend some amount of rubies to be played.
	/// </summary>
	/// <returns>True if it is.</returns>
	public virtual bool IsRuby()
	{
		return false;
	}

	/// <summary>
	/// Returns true if level require that you have unlocked some artifact. 
	/// </summary>
	/// <returns>True if it is.</returns>
	public virtual bool IsArtifact()
	{
		return false;
	}

	public virtual int GetFriends()
	{
		return 0;
	}

	public virtual int GetRuby()
	{
		return 0;
	}

	public virtual ArtifactKind GetArtifact()
	{
		return ArtifactKind.None;
	}
}

/// <summary>
/// Empty level requirements.
/// </summary>
public class LevelRequirementsNone : LevelRequirements
{
	public override bool Fits(Campaign campaign)
	{
		return true;
	}
}

/// <summary>
/// Abstract composite of LevelRequirements (requirements of several simple LevelRequirements).
/// </summary>
public abstract class LevelRequirementsComposite : LevelRequirements, IEnumerable, IEnumerable<LevelRequirements>
{
	protected List<LevelRequirements> requirements;

	/// <summary>
	/// An empty composite reports no friend, ruby or artifact requirement, and the getters return
	/// zero or None.
	/// </summary>
	public LevelRequirementsComposite()
	{
		requirements = new List<LevelRequirements>();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public void Add(LevelRequirements requirements)
	{
		this.requirements.Add(requirements);
	}

	public IEnumerator<LevelRequirements> GetEnumerator()
	{
		return requirements.GetEnumerator();
	}

	public override bool IsFriends()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsFriends())
			{
				return true;
			}
		}
		return false;
	}

	public override bool IsRuby()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsRuby())
			{
				return true;
			}
		}
		return false;
	}

	public override bool IsArtifact()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsArtifact())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the value of the first child that reports the requirement; later children are
	/// ignored.
	/// </summary>
	public override int GetFriends()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsFriends())
			{
				return requirement.GetFriends();
			}
		}
		return 0;
	}

	public override int GetRuby()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsRuby())
			{
				return requirement.GetRuby();
			}
		}
		return 0;
	}

	public override ArtifactKind GetArtifact()
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.IsArtifact())
			{
				return requirement.GetArtifact();
			}
		}
		return ArtifactKind.None;
	}
}

/// <summary>
/// OR requirements (one of requirements is true).
/// </summary>
public class LevelRequirementsOr : LevelRequirementsComposite
{
	/// <summary>
	/// An empty Or composite never fits.
	/// </summary>
	public override bool Fits(Campaign campaign)
	{
		foreach (LevelRequirements requirement in requirements)
		{
			if (requirement.Fits(campaign))
			{
				return true;
			}
		}
		return false;
	}
}
