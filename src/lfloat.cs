/// <summary>
/// A balance value per level; ArtifactsSetup only declares fields of it.
/// </summary>
public class lfloat
{
}
