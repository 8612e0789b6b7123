/*
 * A candy that matches any color: it reports the AnyColor kind, a Random color, and FitColor
 * accepts every color.
 */
using UnityEngine;
using Miniscule.Match3;

public class AnyColorCandy : BaseColorCandy
{
	public override ItemKind GetKind ()
	{
		return ItemKind.AnyColor;
	}
	
	public override ColorKind GetColor ()
	{
		return ColorKind.Random;
	}

	public override bool FitColor (ColorKind checkColor)
	{
		return true; // passable for any color
	}
}
