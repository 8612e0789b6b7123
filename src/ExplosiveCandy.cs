/*
 * An Explosive candy that plays its explosion effect, if one is assigned, before the base burn,
 * and is always immune to infection.
 */
using System.Collections;
using UnityEngine;

public class ExplosiveCandy : CandyObject {

    public ParticleSystem explosion;

    public override ItemKind GetKind() {
        return ItemKind.Explosive;
    }

    protected override IEnumerator BurnPrivate() {
        if (explosion != null) {
            explosion.Play();
        }
        return base.BurnPrivate();
    }

    public override bool ImmuneToInfected() {
        return true;
    }
}
