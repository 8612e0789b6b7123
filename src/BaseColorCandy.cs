/*
 * Base for candies that each decide whether a given color fits them.
 */
using UnityEngine;
using Miniscule.Match3;


public abstract class BaseColorCandy: CandyObject {

	public abstract bool FitColor(ColorKind checkColor);
}
